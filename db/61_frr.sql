-- Housing, farrowing houses (FRRController): the daily sheet's table function and the views its dialogs read.
-- (After 60_transfer.sql: the views read its BRDR_MVMT and BRDR_LOST.)
SET search_path = dbo, public;

-- The breeder's sex (MAS_BRDR_ALL.GND) beside a breeder's rows: P pregnant sow, B sow that has farrowed.
CREATE FUNCTION brdr_gnd(p_brdr_id varchar) RETURNS varchar AS $$
    SELECT gnd FROM mas_brdr_all WHERE brdr_id = p_brdr_id ORDER BY brdr_all_sk LIMIT 1
$$ LANGUAGE sql STABLE;

-- Where each breeder stands (BRDR_MVMT), with its sex: the residents of a house on a day are its rows dated
-- on or before that day with ACTV_ST 0; the moves out of it are its rows with a DEST_HSG_ID.
CREATE VIEW v_hsgfrrdt01_brdr_list AS
SELECT m.brdr_mvmt_sk, m.doc_code, m.mvmt_tp, m.brdr_id, m.brdr_tp, m.site_id, m.hsg_id, m.new_arrv_dt, m.mvmt_dt,
       m.actv_st, m.dest_hsg_id, m.dest_hsg_dt, m.crt_usr_id, m.crt_dt, m.udt_usr_id, m.udt_dt, brdr_gnd(m.brdr_id) AS gnd
FROM brdr_mvmt m;

CREATE VIEW v_hsgfrrdt01_brdr_mvmt AS SELECT * FROM v_hsgfrrdt01_brdr_list;

-- Breeder losses (LOST_TP 0 died, 1 discarded) with the breeder's sex.
CREATE VIEW v_hsgfrrdt01_brdr_lost AS
SELECT l.brdr_lost_sk, l.usr_id, l.site_id, l.hsg_id, l.rcrd_dt, l.lost_dt, l.new_arrv_dt, l.brdr_id, l.lost_tp,
       l.caus_1, l.caus_2, l.caus_3, brdr_gnd(l.brdr_id) AS gnd
FROM brdr_lost l;

-- Piglet losses per sow (BRDR_FRRW_HIST) with the sow's sex.
CREATE VIEW v_hsgfrrdt01_brdr_lost_c AS
SELECT h.brdr_lost_sk, h.usr_id, h.site_id, h.hsg_id, h.rcrd_dt, h.lost_dt, h.brdr_fml_id, h.piglt_qty,
       h.caus_1, h.caus_1_die_qty, h.caus_1_dscrd_qty, h.caus_2, h.caus_2_die_qty, h.caus_2_dscrd_qty,
       h.caus_3, h.caus_3_die_qty, h.caus_3_dscrd_qty, h.piglt_net, brdr_gnd(h.brdr_fml_id) AS gnd
FROM brdr_frrw_hist h;

-- Farrowings (AVY_BRDR_FRRW) with the sow's sex.
CREATE VIEW v_hsgfrrdt01_brdr_frrw AS
SELECT f.brdr_frrw_sk, f.site_id, f.hsg_id, f.usr_id, f.rcrd_dt, f.frrw_dt, f.brdr_fml_id, f.ggp_f, f.piglt_born_tot,
       f.caus_1, f.caus_1_qty, f.caus_2, f.caus_2_qty, f.caus_3, f.caus_3_qty, f.ml_qty, f.fml_qty, f.piglt_tot,
       f.wght_tot, f.wght_av, f.rem, f.no_of_frrw, f.piglt_lost, f.piglt_net, f.dt_of_wean, brdr_gnd(f.brdr_fml_id) AS gnd
FROM avy_brdr_frrw f;

-- The farrowing daily sheet: for the farrowing houses (type B) of the comma-separated sites and houses (all when
-- empty) on one day (yyyy-MM-dd; yesterday when empty), one row per house and group (P pregnant sows, B sows
-- that have farrowed, C piglets, in that order). BALANCE_QTY is the NET_QTY of the latest earlier day; the counts
-- are that day's TXN_HSG_FRRW row (0 without one) and NET_QTY its net, else the balance carried. The readings
-- come from that day's HSG_TEMP_HMD row.
CREATE FUNCTION get_hsg_frr(p_site_id varchar, p_hsg_id varchar, p_txn_dt varchar)
RETURNS TABLE (uk_key varchar, hsg_frrw_sk integer, usr_id integer, site_id varchar, hsg_id varchar, txn_dt timestamp,
    rcrd_dt timestamp, gnd varchar, balance_qty integer, from_hsg_mate_qty integer, frrw_qty integer, brn_net_qty integer,
    tfr_qty integer, rcv_qty integer, died_tot integer, dscrd_tot integer, wn_qty integer, net_qty integer,
    temp_mnng integer, temp_evnng integer, temp_avg integer, hmd_mnng integer, hmd_evnng integer, hmd_avg integer,
    order_no integer) AS $$
    SELECT (h.site_id || '|' || h.hsg_id || '|' || g.gnd || '|' || to_char(d.dt, 'YYYY-MM-DD'))::varchar,
           t.hsg_frrw_sk, t.usr_id, h.site_id, h.hsg_id, d.dt, t.rcrd_dt, g.gnd::varchar, COALESCE(b.net_qty, 0),
           COALESCE(t.from_hsg_mate_qty, 0), COALESCE(t.frrw_qty, 0), COALESCE(t.brn_net_qty, 0), COALESCE(t.tfr_qty, 0),
           COALESCE(t.rcv_qty, 0), COALESCE(t.died_tot, 0), COALESCE(t.dscrd_tot, 0), COALESCE(t.wn_qty, 0),
           COALESCE(t.net_qty, b.net_qty, 0),
           m.temp_mnng, m.temp_evnng, m.temp_avg, m.hmd_mnng, m.hmd_evnng, m.hmd_avg, g.order_no
    FROM mas_hsg h
    CROSS JOIN (SELECT COALESCE(NULLIF(p_txn_dt, '')::date, CURRENT_DATE - 1)::timestamp AS dt) d
    CROSS JOIN (VALUES ('P', 1), ('B', 2), ('C', 3)) AS g (gnd, order_no)
    LEFT JOIN LATERAL (SELECT * FROM txn_hsg_frrw x WHERE x.site_id = h.site_id AND x.hsg_id = h.hsg_id AND x.gnd = g.gnd
                       AND x.txn_dt = d.dt ORDER BY x.hsg_frrw_sk LIMIT 1) t ON true
    LEFT JOIN LATERAL (SELECT x.net_qty FROM txn_hsg_frrw x WHERE x.site_id = h.site_id AND x.hsg_id = h.hsg_id
                       AND x.gnd = g.gnd AND x.txn_dt < d.dt ORDER BY x.txn_dt DESC, x.hsg_frrw_sk LIMIT 1) b ON true
    LEFT JOIN LATERAL (SELECT * FROM hsg_temp_hmd x WHERE x.site_id = h.site_id AND x.hsg_id = h.hsg_id
                       AND x.txn_dt = d.dt ORDER BY x.temp_hmd_sk LIMIT 1) m ON true
    WHERE h.hsg_tp_code = 'B'
      AND (COALESCE(p_site_id, '') = '' OR h.site_id = ANY (string_to_array(p_site_id, ',')))
      AND (COALESCE(p_hsg_id, '') = '' OR h.hsg_id = ANY (string_to_array(p_hsg_id, ',')))
$$ LANGUAGE sql STABLE;
