-- The quality-test control list (CTRL_QLY_TST), which no job writes: two test types, each with its seven
-- weight ranges (kg, STRT to END). The quality-test page offers one entry per type.
SET search_path = dbo, public;

INSERT INTO ctrl_qly_tst (qly_tst_id, qly_tst_tp, qly_tst_nm, lost_tp_id, strt, "end", flag, actv_dt)
SELECT t.base + n, t.tp, t.nm, 'WGHT_RNG_' || n, (t.step * (n - 1))::text, (t.step * n)::text, 'Y', DATE '2020-01-01'
FROM (VALUES (100, 'PD0122', 'Weaner quality test', 2), (200, 'PD0142', 'Nursery pig quality test', 4)) AS t(base, tp, nm, step),
     generate_series(1, 7) AS n
ORDER BY t.base + n;
