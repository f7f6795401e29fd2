-- Nursery houses (NRS, house type C): the daily sheet's table function.
SET search_path = dbo, public;

-- GET_HSG_NRS(SITE_ID, HSG_ID, TXN_DT): the nursery daily sheet of one day (TXN_DT as 'yyyy-MM-dd'; empty means
-- yesterday, the page's default) for the comma-separated sites and houses (empty means all; only type C houses).
-- One row per house and batch (GEN): the batches stored on the day, those still in stock (NET_AMT > 0) on the
-- house's latest earlier day, and those transferred in from another house on the day; a house without any batch
-- gets one empty row. BALANCE_QTY is the batch's NET_AMT on the latest earlier day; RECIVE_QTY/HSG_FORM are the
-- other houses' transfers to this house (their TFR_QTY with HSG_DST = this house); NET_AMT is the stored net, or
-- for a day not yet stored the balance plus what was received. AGE is the days since the batch's first arrival
-- (NEW_ARRV_QTY > 0) in the house, WEEK its whole weeks (0 when no arrival is stored). CAUS_1..5 are the day's
-- health check, TEMP_*/HMD_* the day's climate readings.
CREATE FUNCTION get_hsg_nrs(p_site_id varchar, p_hsg_id varchar, p_txn_dt varchar)
RETURNS TABLE (uk_key varchar, hsg_nrsry_sk integer, user_id integer, site_id varchar, hsg_id varchar, txn_dt timestamp,
    rcrd_dt timestamp, gen integer, age integer, week integer, balance_qty integer, new_arrv_qty integer, tfr_qty integer,
    hsg_dst varchar, recive_qty integer, hsg_form varchar, died_tot integer, dscrd_tot integer, sale_tot integer,
    net_amt integer, died_1_brt integer, died_2_coch integer, died_3_drrha integer, died_4_leg integer,
    died_5_skin integer, died_6_red integer, died_7_tet integer, died_8_slim integer, died_9_jndce integer,
    died_10_ascs integer, died_11_her integer, died_12_othr integer, dscrd_1_brt integer, dscrd_2_coch integer,
    dscrd_3_drrha integer, dscrd_4_leg integer, dscrd_5_skin integer, dscrd_6_red integer, dscrd_7_tet integer,
    dscrd_8_slim integer, dscrd_9_jndce integer, dscrd_10_ascs integer, dscrd_11_her integer, dscrd_12_othr integer,
    caus_1 integer, caus_2 integer, caus_3 integer, caus_4 integer, caus_5 integer, temp_mnng integer,
    temp_evnng integer, temp_avg integer, hmd_mnng integer, hmd_evnng integer, hmd_avg integer)
AS $$
WITH prm AS (
    SELECT COALESCE(NULLIF(p_txn_dt, '')::date, current_date - 1) AS dt
), hsg AS (
    SELECT h.site_id, h.hsg_id FROM mas_hsg h
    WHERE h.hsg_tp_code = 'C'
      AND (COALESCE(p_site_id, '') = '' OR h.site_id = ANY (string_to_array(p_site_id, ',')))
      AND (COALESCE(p_hsg_id, '') = '' OR h.hsg_id = ANY (string_to_array(p_hsg_id, ',')))
), prev AS (
    SELECT n.site_id, n.hsg_id, max(n.txn_dt::date) AS prev_dt
    FROM txn_hsg_nrsry n JOIN hsg USING (site_id, hsg_id), prm
    WHERE n.txn_dt::date < prm.dt GROUP BY n.site_id, n.hsg_id
), bal AS (
    SELECT n.site_id, n.hsg_id, n.gen, sum(n.net_amt)::integer AS balance_qty
    FROM txn_hsg_nrsry n JOIN prev p ON p.site_id = n.site_id AND p.hsg_id = n.hsg_id AND n.txn_dt::date = p.prev_dt
    GROUP BY n.site_id, n.hsg_id, n.gen
), rcv AS (
    SELECT n.site_id, n.hsg_dst AS hsg_id, n.gen, sum(n.tfr_qty)::integer AS recive_qty,
           string_agg(DISTINCT n.hsg_id, ',') AS hsg_form
    FROM txn_hsg_nrsry n, prm
    WHERE n.txn_dt::date = prm.dt AND n.hsg_dst <> n.hsg_id AND n.tfr_qty > 0
    GROUP BY n.site_id, n.hsg_dst, n.gen
), batch AS (
    SELECT n.site_id, n.hsg_id, n.gen FROM txn_hsg_nrsry n, prm WHERE n.txn_dt::date = prm.dt
    UNION SELECT b.site_id, b.hsg_id, b.gen FROM bal b WHERE b.balance_qty > 0
    UNION SELECT r.site_id, r.hsg_id, r.gen FROM rcv r
), sheet AS (
    SELECT hsg.site_id, hsg.hsg_id, b.gen FROM hsg LEFT JOIN batch b USING (site_id, hsg_id)
)
SELECT (s.site_id || s.hsg_id || to_char(prm.dt, 'YYYYMMDD') || COALESCE(s.gen::text, ''))::varchar,
       d.hsg_nrsry_sk, d.user_id, s.site_id, s.hsg_id, prm.dt::timestamp, d.rcrd_dt, s.gen,
       COALESCE(prm.dt - a.arrv_dt, 0), COALESCE((prm.dt - a.arrv_dt) / 7, 0),
       b.balance_qty, d.new_arrv_qty, d.tfr_qty, d.hsg_dst, r.recive_qty, r.hsg_form::varchar,
       d.died_tot, d.dscrd_tot, d.sale_tot,
       CASE WHEN d.hsg_nrsry_sk IS NULL THEN COALESCE(b.balance_qty, 0) + COALESCE(r.recive_qty, 0) ELSE d.net_amt END,
       d.died_1_brt, d.died_2_coch, d.died_3_drrha, d.died_4_leg, d.died_5_skin, d.died_6_red, d.died_7_tet,
       d.died_8_slim, d.died_9_jndce, d.died_10_ascs, d.died_11_her, d.died_12_othr,
       d.dscrd_1_brt, d.dscrd_2_coch, d.dscrd_3_drrha, d.dscrd_4_leg, d.dscrd_5_skin, d.dscrd_6_red, d.dscrd_7_tet,
       d.dscrd_8_slim, d.dscrd_9_jndce, d.dscrd_10_ascs, d.dscrd_11_her, d.dscrd_12_othr,
       c.caus_1, c.caus_2, c.caus_3, c.caus_4, c.caus_5,
       t.temp_mnng, t.temp_evnng, t.temp_avg, t.hmd_mnng, t.hmd_evnng, t.hmd_avg
FROM sheet s CROSS JOIN prm
LEFT JOIN LATERAL (SELECT n.* FROM txn_hsg_nrsry n
                   WHERE n.site_id = s.site_id AND n.hsg_id = s.hsg_id AND n.gen IS NOT DISTINCT FROM s.gen
                     AND n.txn_dt::date = prm.dt
                   ORDER BY n.hsg_nrsry_sk DESC LIMIT 1) d ON true
LEFT JOIN bal b ON b.site_id = s.site_id AND b.hsg_id = s.hsg_id AND b.gen IS NOT DISTINCT FROM s.gen
LEFT JOIN rcv r ON r.site_id = s.site_id AND r.hsg_id = s.hsg_id AND r.gen IS NOT DISTINCT FROM s.gen
LEFT JOIN LATERAL (SELECT min(n.txn_dt::date) AS arrv_dt FROM txn_hsg_nrsry n
                   WHERE n.site_id = s.site_id AND n.hsg_id = s.hsg_id AND n.gen IS NOT DISTINCT FROM s.gen
                     AND n.new_arrv_qty > 0 AND n.txn_dt::date <= prm.dt) a ON true
LEFT JOIN LATERAL (SELECT h.* FROM hsg_all_hlt_chk h
                   WHERE h.site_id = s.site_id AND h.hsg_id = s.hsg_id AND h.hlt_chk_dt::date = prm.dt
                   ORDER BY h.brdr_frrw_sk DESC LIMIT 1) c ON true
LEFT JOIN LATERAL (SELECT m.* FROM hsg_temp_hmd m
                   WHERE m.site_id = s.site_id AND m.hsg_id = s.hsg_id AND m.txn_dt::date = prm.dt
                   ORDER BY m.temp_hmd_sk DESC LIMIT 1) t ON true
ORDER BY s.site_id, s.hsg_id, s.gen
$$ LANGUAGE sql STABLE;
