-- FIS_COS_DBEntities: the cost reports' views over the housing cost tables of db/50_housing.sql.
SET search_path = dbo, public;

-- Direct labour, overhead and logistics cost per site and cost date (summed over the site's houses).
-- COST_DT is text yyyy-MM-dd, as in V_COSTING_ALL.
CREATE VIEW v_costing_dr_oh_lg AS
SELECT COALESCE(s.site_id, '') || '|' || to_char(s.cost_dt, 'YYYY-MM-DD') AS uk_key,
       s.site_id,
       to_char(s.cost_dt, 'YYYY-MM-DD') AS cost_dt,
       sum(s.drc_lbor_cost) AS drc_lbor_cost,
       sum(s.ovhd_cost) AS ovhd_cost,
       sum(s.lgst_cost) AS lgst_cost,
       sum(COALESCE(s.drc_lbor_cost, 0) + COALESCE(s.ovhd_cost, 0) + COALESCE(s.lgst_cost, 0)) AS tot_cost
FROM hsg_cost_sum s
GROUP BY s.site_id, to_char(s.cost_dt, 'YYYY-MM-DD');

-- Cost per house and cost date: the house's summary (HSG_COST_SUM) and its item lines (HSG_COST_DTL), a row for
-- each house and date that has either; feed and vaccine are the sums of the item lines where the house has
-- lines that day, else the summary's. The house's description and cost group come from MAS_HSG. COST_DT is
-- text yyyy-MM-dd, so that a date equals it and a month 'yyyy-MM%' is LIKE it.
CREATE VIEW v_costing_all AS
WITH s AS (
    SELECT site_id, hsg_id, cost_dt::date AS cost_dt,
           sum(cost_feed_sm) AS cost_feed_sm, sum(cost_vccne_sm) AS cost_vccne_sm,
           sum(brd_dprc_sum_1) AS brd_dprc_sum_1, sum(brd_dprc_sum_2) AS brd_dprc_sum_2,
           sum(drc_lbor_cost) AS drc_lbor_cost, sum(ovhd_cost) AS ovhd_cost, sum(lgst_cost) AS lgst_cost,
           sum(net_cost_amt)::integer AS net_cost_amt, sum(pig_qty) AS pig_qty, max(cost_per_unit) AS cost_per_unit
    FROM hsg_cost_sum GROUP BY site_id, hsg_id, cost_dt::date
), d AS (
    SELECT site_id, hsg_id, cost_dt::date AS cost_dt, sum(cost_feed_sm) AS cost_feed_sm, sum(cost_vccne_sm) AS cost_vccne_sm
    FROM hsg_cost_dtl GROUP BY site_id, hsg_id, cost_dt::date
)
SELECT COALESCE(k.site_id, '') || '|' || COALESCE(k.hsg_id, '') || '|' || to_char(k.cost_dt, 'YYYY-MM-DD') AS uk_key,
       k.site_id, k.hsg_id, h.hsg_dsc, h.cost_grp, h.cost_grp_dsc,
       to_char(k.cost_dt, 'YYYY-MM-DD') AS cost_dt,
       CASE WHEN d.hsg_id IS NULL THEN s.cost_feed_sm ELSE d.cost_feed_sm END AS cost_feed_sm,
       CASE WHEN d.hsg_id IS NULL THEN s.cost_vccne_sm ELSE d.cost_vccne_sm END AS cost_vccne_sm,
       s.brd_dprc_sum_1, s.brd_dprc_sum_2, s.drc_lbor_cost, s.ovhd_cost, s.lgst_cost,
       s.net_cost_amt, s.pig_qty, s.cost_per_unit
FROM (SELECT site_id, hsg_id, cost_dt FROM s UNION SELECT site_id, hsg_id, cost_dt FROM d) k
LEFT JOIN s ON s.site_id IS NOT DISTINCT FROM k.site_id AND s.hsg_id IS NOT DISTINCT FROM k.hsg_id AND s.cost_dt = k.cost_dt
LEFT JOIN d ON d.site_id IS NOT DISTINCT FROM k.site_id AND d.hsg_id IS NOT DISTINCT FROM k.hsg_id AND d.cost_dt = k.cost_dt
LEFT JOIN LATERAL (SELECT * FROM mas_hsg WHERE mas_hsg.hsg_id = k.hsg_id ORDER BY hsg_sk LIMIT 1) h ON true;
