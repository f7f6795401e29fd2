-- Housing, mating houses (MAT, house type A): the daily sheet GET_HSG_MAT and the V_HSGMATDT01_* views over
-- the breeders' movements, losses and inseminations (numbered after 60_transfer.sql, whose BRDR_MVMT and
-- BRDR_LOST they read). A breeder's GND is the one in MAS_BRDR_ALL now (F female, M male, X inseminated sow).
SET search_path = dbo, public;

-- Movement rows (BRDR_MVMT) of mating houses, with the breeder's GND.
CREATE VIEW v_hsgmatdt01_brdr_list AS
SELECT m.brdr_mvmt_sk, m.doc_code, m.mvmt_tp, m.brdr_id, m.brdr_tp, m.site_id, m.hsg_id, m.new_arrv_dt, m.mvmt_dt,
       m.actv_st, m.dest_hsg_id, m.dest_hsg_dt, m.crt_usr_id, m.crt_dt, m.udt_usr_id, m.udt_dt,
       (SELECT b.gnd FROM mas_brdr_all b WHERE b.brdr_id = m.brdr_id ORDER BY b.brdr_all_sk DESC LIMIT 1) AS gnd
FROM brdr_mvmt m
WHERE EXISTS (SELECT 1 FROM mas_hsg h WHERE h.site_id = m.site_id AND h.hsg_id = m.hsg_id AND h.hsg_tp_code = 'A');

-- The moves out of mating houses: the rows that have a destination.
CREATE VIEW v_hsgmatdt01_brdr_mvmt AS
SELECT * FROM v_hsgmatdt01_brdr_list WHERE dest_hsg_id IS NOT NULL;

-- Losses (BRDR_LOST) in mating houses, with the breeder's GND.
CREATE VIEW v_hsgmatdt01_brdr_lost AS
SELECT l.brdr_lost_sk, l.usr_id, l.site_id, l.hsg_id, l.rcrd_dt, l.lost_dt, l.new_arrv_dt, l.brdr_id, l.lost_tp,
       l.caus_1, l.caus_2, l.caus_3,
       (SELECT b.gnd FROM mas_brdr_all b WHERE b.brdr_id = l.brdr_id ORDER BY b.brdr_all_sk DESC LIMIT 1) AS gnd
FROM brdr_lost l
WHERE EXISTS (SELECT 1 FROM mas_hsg h WHERE h.site_id = l.site_id AND h.hsg_id = l.hsg_id AND h.hsg_tp_code = 'A');

-- Inseminations (AVY_BRDR_INSMN) with the sow's GND. INSMN_ST is the label of BRDR_ST (MAS_BRDR_ST, valid on
-- the day of the status, or of the insemination); the table keeps no cause, so CAUS is empty. The farrowing
-- forecast is the insemination day plus a pig's gestation of 114 days.
CREATE VIEW v_hsgmatdt01_brdr_insmn AS
SELECT i.avy_brdr_insmn_sk, i.avy_brdr_insmn_id, i.usr_id, i.site_id, i.hsg_id, i.insmn_dt, i.rcrd_dt,
       i.brdr_fml_id, i.ggp_f, i.brdr_ml_id,
       (SELECT s.des FROM mas_brdr_st s
        WHERE s.st = i.brdr_st AND s.strt_dt <= COALESCE(i.brdr_st_chg_date, i.insmn_dt)
          AND (s.end_dt IS NULL OR s.end_dt >= COALESCE(i.brdr_st_chg_date, i.insmn_dt))
        ORDER BY s.strt_dt DESC LIMIT 1) AS insmn_st,
       NULL::varchar AS caus,
       i.brdr_st, i.brdr_st_chg_date,
       i.insmn_dt + interval '114 days' AS frrw_frcst_dt,
       (SELECT b.gnd FROM mas_brdr_all b WHERE b.brdr_id = i.brdr_fml_id ORDER BY b.brdr_all_sk DESC LIMIT 1) AS gnd
FROM avy_brdr_insmn i;

-- The mating houses' daily sheet for one day: a row for each mating house of the sites and houses asked
-- (comma-separated lists; empty means all) and each GND in sheet order (F, M, X), whether or not the day
-- has its TXN_HSG_MATE row yet. BALANCE_QTY is the net of the latest earlier day; the day's counts are the
-- saved ones (0 where none); NET_QTY is the day's saved net, or the balance carried on. Temperature and
-- humidity come from HSG_TEMP_HMD, the average from the two readings where none was saved.
CREATE FUNCTION get_hsg_mat(p_site_id varchar, p_hsg_id varchar, p_txn_dt varchar)
RETURNS TABLE (uk_key varchar, hsg_mate_sk integer, usr_id integer, site_id varchar, hsg_id varchar, txn_dt timestamp,
               rcrd_dt timestamp, gnd varchar, balance_qty integer, fm_frrw_qty integer, fm_rplcmt_qty integer,
               tfr_qty integer, rcv_qty integer, died_tot integer, dscrd_tot integer, chg_st integer, insmn_tot integer,
               net_qty integer, temp_mnng integer, temp_evnng integer, temp_avg integer, hmd_mnng integer,
               hmd_evnng integer, hmd_avg integer, order_no integer) AS $$
    WITH d AS (SELECT NULLIF(p_txn_dt, '')::date::timestamp AS dt),
    sheet AS (
        SELECT h.site_id, h.hsg_id, g.gnd, g.order_no, d.dt
        FROM mas_hsg h CROSS JOIN d
        CROSS JOIN (VALUES ('F', 1), ('M', 2), ('X', 3)) AS g(gnd, order_no)
        WHERE h.hsg_tp_code = 'A' AND d.dt IS NOT NULL
          AND (COALESCE(p_site_id, '') = '' OR h.site_id = ANY (string_to_array(p_site_id, ',')))
          AND (COALESCE(p_hsg_id, '') = '' OR h.hsg_id = ANY (string_to_array(p_hsg_id, ',')))
    )
    SELECT (s.site_id || '|' || s.hsg_id || '|' || s.gnd || '|' || to_char(s.dt, 'YYYY-MM-DD'))::varchar,
           t.hsg_mate_sk, t.usr_id, s.site_id, s.hsg_id, s.dt, t.rcrd_dt, s.gnd::varchar,
           COALESCE(p.net_qty, 0),
           COALESCE(t.fm_frrw_qty, 0), COALESCE(t.fm_rplcmt_qty, 0), COALESCE(t.tfr_qty, 0), COALESCE(t.rcv_qty, 0),
           COALESCE(t.died_tot, 0), COALESCE(t.dscrd_tot, 0), COALESCE(t.chg_st, 0), COALESCE(t.insmn_tot, 0),
           COALESCE(t.net_qty, p.net_qty, 0),
           m.temp_mnng, m.temp_evnng,
           COALESCE(m.temp_avg, (COALESCE(m.temp_mnng, m.temp_evnng) + COALESCE(m.temp_evnng, m.temp_mnng)) / 2),
           m.hmd_mnng, m.hmd_evnng,
           COALESCE(m.hmd_avg, (COALESCE(m.hmd_mnng, m.hmd_evnng) + COALESCE(m.hmd_evnng, m.hmd_mnng)) / 2),
           s.order_no
    FROM sheet s
    LEFT JOIN LATERAL (SELECT * FROM txn_hsg_mate x WHERE x.site_id = s.site_id AND x.hsg_id = s.hsg_id AND x.gnd = s.gnd
                       AND x.txn_dt = s.dt ORDER BY x.hsg_mate_sk LIMIT 1) t ON true
    LEFT JOIN LATERAL (SELECT x.net_qty FROM txn_hsg_mate x WHERE x.site_id = s.site_id AND x.hsg_id = s.hsg_id AND x.gnd = s.gnd
                       AND x.txn_dt < s.dt ORDER BY x.txn_dt DESC, x.hsg_mate_sk DESC LIMIT 1) p ON true
    LEFT JOIN LATERAL (SELECT * FROM hsg_temp_hmd x WHERE x.site_id = s.site_id AND x.hsg_id = s.hsg_id
                       AND x.txn_dt = s.dt ORDER BY x.temp_hmd_sk LIMIT 1) m ON true
$$ LANGUAGE sql STABLE;
