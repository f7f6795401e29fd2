-- Housing, replacement houses (type R): the daily sheet GET_HSG_RPL and the views of RPLController
-- (breeders standing in and moved out of the houses, their losses, and sold breeders to receive).
-- Numbered after 60_transfer.sql: the views read its BRDR_MVMT, BRDR_LOST and sales tables.
SET search_path = dbo, public;

-- Every BRDR_MVMT row of a replacement house, with the breeder's gender from MAS_BRDR_ALL.
CREATE VIEW v_hsgrpldt01_brdr_list AS
SELECT m.brdr_mvmt_sk, m.doc_code, m.mvmt_tp, m.brdr_id, m.brdr_tp, m.site_id, m.hsg_id, m.new_arrv_dt, m.mvmt_dt,
       m.actv_st, m.dest_hsg_id, m.dest_hsg_dt, m.crt_usr_id, m.crt_dt, m.udt_usr_id, m.udt_dt, b.gnd
FROM brdr_mvmt m
LEFT JOIN LATERAL (SELECT gnd FROM mas_brdr_all WHERE brdr_id = m.brdr_id ORDER BY brdr_all_sk LIMIT 1) b ON true
WHERE EXISTS (SELECT 1 FROM mas_hsg h WHERE h.hsg_id = m.hsg_id AND h.site_id = m.site_id AND h.hsg_tp_code = 'R');

-- The rows of replacement houses that were sent on to another house (DEST_HSG_ID set).
CREATE VIEW v_hsgrpldt01_brdr_mvmt AS
SELECT * FROM v_hsgrpldt01_brdr_list WHERE dest_hsg_id IS NOT NULL;

-- The losses (died, discarded) of replacement houses, with the breeder's gender.
CREATE VIEW v_hsgrpldt01_brdr_lost AS
SELECT l.brdr_lost_sk, l.usr_id, l.site_id, l.hsg_id, l.rcrd_dt, l.lost_dt, l.new_arrv_dt, l.brdr_id, l.lost_tp,
       l.caus_1, l.caus_2, l.caus_3, b.gnd
FROM brdr_lost l
LEFT JOIN LATERAL (SELECT gnd FROM mas_brdr_all WHERE brdr_id = l.brdr_id ORDER BY brdr_all_sk LIMIT 1) b ON true
WHERE EXISTS (SELECT 1 FROM mas_hsg h WHERE h.hsg_id = l.hsg_id AND h.site_id = l.site_id AND h.hsg_tp_code = 'R');

-- Sold breeders (sale lines with a BRDR_ID) that a site may receive, one row per sale line. CO_ID is the
-- seller site's company (MAS_SITE.CO_CODE), SALE_DT the sale's day. The receipt (HSGRPLDT01_RECEIVE) writes the
-- buyer's BRDR_MVMT row with DOC_CODE = SALE_DOC_ID: its first such row gives BUY_SITE_ID, BUY_HSG_ID, MVMT_DT and
-- NEW_ARRV_DT (null: not received yet). The seller's sold row (ACTV_ST 5), if any, gives DEST_HSG_ID/DEST_HSG_DT.
CREATE VIEW v_hsgrpldt01_recive AS
SELECT r.brdr_mvmt_sk, s.co_code AS co_id, hd.site_id, date_trunc('day', hd.sale_dt) AS sale_dt, d.avy_sale_dtl_sk,
       d.sale_doc_id, d.seq, d.brdr_f, d.gnd, d.brdr_id, d.pd_amt, d.pd_wght, d.pd_wght_av, d.hsg_id,
       o.dest_hsg_id, o.dest_hsg_dt, r.site_id AS buy_site_id, r.hsg_id AS buy_hsg_id, r.mvmt_dt, r.new_arrv_dt
FROM avy_sales_dtl d
JOIN LATERAL (SELECT site_id, sale_dt FROM avy_sales_hdr WHERE sale_doc_id = d.sale_doc_id ORDER BY avy_sale_hdr_sk LIMIT 1) hd ON true
LEFT JOIN LATERAL (SELECT co_code FROM mas_site WHERE site_id = hd.site_id ORDER BY site_sk LIMIT 1) s ON true
LEFT JOIN LATERAL (SELECT * FROM brdr_mvmt WHERE brdr_id = d.brdr_id AND doc_code = d.sale_doc_id AND mvmt_tp = 0
                   AND actv_st <> 5 ORDER BY mvmt_dt, brdr_mvmt_sk LIMIT 1) r ON true
LEFT JOIN LATERAL (SELECT dest_hsg_id, dest_hsg_dt FROM brdr_mvmt WHERE brdr_id = d.brdr_id AND site_id = hd.site_id
                   AND hsg_id = d.hsg_id AND actv_st = 5 ORDER BY brdr_mvmt_sk DESC LIMIT 1) o ON true
WHERE COALESCE(d.brdr_id, '') <> '';

-- The replacement daily sheet of one day (p_txn_dt, yyyy-MM-dd) for the R houses of the comma-separated sites and
-- houses (empty: all): one row per house and batch (GND, NEW_ARRV_DT) that stands in the house, i.e. that has
-- stock from an earlier day (BALANCE_QTY, the batch's last NET_QTY before the day) or figures on the day, with the
-- day's TXN_HSG_RPLCMT values (HSG_RPLCMT_SK null: none stored yet; NET_QTY then the balance). A house without a
-- batch gives one row without GND, so that its climate can be entered. Climate: the day's HSG_TEMP_HMD.
CREATE FUNCTION get_hsg_rpl(p_site_id varchar, p_hsg_id varchar, p_txn_dt varchar)
RETURNS TABLE (uk_key varchar, hsg_rplcmt_sk integer, usr_id integer, site_id varchar, hsg_id varchar, txn_dt timestamp,
               rcrd_dt timestamp, gnd varchar, balance_qty integer, new_arrv_dt timestamp, new_arrv_qty integer, tfr_qty integer,
               rcv_qty integer, died_tot integer, dscrd_tot integer, brdr_sale_tot integer, net_qty integer, temp_mnng integer,
               temp_evnng integer, temp_avg integer, hmd_mnng integer, hmd_evnng integer, hmd_avg integer) AS $$
WITH h AS (
    SELECT DISTINCT h.site_id, h.hsg_id, NULLIF(p_txn_dt, '')::date AS dt FROM mas_hsg h
    WHERE h.hsg_tp_code = 'R'
      AND (COALESCE(p_site_id, '') = '' OR h.site_id = ANY (string_to_array(p_site_id, ',')))
      AND (COALESCE(p_hsg_id, '') = '' OR h.hsg_id = ANY (string_to_array(p_hsg_id, ',')))
), b AS (
    SELECT h.site_id, h.hsg_id, h.dt, k.gnd, k.new_arrv_dt, t.hsg_rplcmt_sk, t.usr_id, t.rcrd_dt, p.net_qty AS balance_qty,
           t.new_arrv_qty, t.tfr_qty, t.rcv_qty, t.died_tot, t.dscrd_tot, t.brdr_sale_tot, t.net_qty
    FROM h
    JOIN (SELECT site_id, hsg_id, gnd, new_arrv_dt, min(txn_dt)::date AS first_dt FROM txn_hsg_rplcmt
          GROUP BY site_id, hsg_id, gnd, new_arrv_dt) k
      ON k.site_id = h.site_id AND k.hsg_id = h.hsg_id AND k.first_dt <= h.dt
    LEFT JOIN LATERAL (SELECT * FROM txn_hsg_rplcmt x WHERE x.site_id = h.site_id AND x.hsg_id = h.hsg_id
                       AND x.gnd IS NOT DISTINCT FROM k.gnd AND x.new_arrv_dt IS NOT DISTINCT FROM k.new_arrv_dt
                       AND x.txn_dt::date = h.dt ORDER BY x.hsg_rplcmt_sk LIMIT 1) t ON true
    LEFT JOIN LATERAL (SELECT x.net_qty FROM txn_hsg_rplcmt x WHERE x.site_id = h.site_id AND x.hsg_id = h.hsg_id
                       AND x.gnd IS NOT DISTINCT FROM k.gnd AND x.new_arrv_dt IS NOT DISTINCT FROM k.new_arrv_dt
                       AND x.txn_dt::date < h.dt ORDER BY x.txn_dt DESC, x.hsg_rplcmt_sk DESC LIMIT 1) p ON true
), s AS (
    SELECT b.site_id, b.hsg_id, b.dt, b.gnd, b.new_arrv_dt, b.hsg_rplcmt_sk, b.usr_id, b.rcrd_dt, b.balance_qty,
           b.new_arrv_qty, b.tfr_qty, b.rcv_qty, b.died_tot, b.dscrd_tot, b.brdr_sale_tot, COALESCE(b.net_qty, b.balance_qty) AS net_qty
    FROM b
    WHERE b.balance_qty > 0 OR COALESCE(b.new_arrv_qty, 0) <> 0 OR COALESCE(b.tfr_qty, 0) <> 0 OR COALESCE(b.rcv_qty, 0) <> 0
       OR COALESCE(b.died_tot, 0) <> 0 OR COALESCE(b.dscrd_tot, 0) <> 0 OR COALESCE(b.brdr_sale_tot, 0) <> 0 OR COALESCE(b.net_qty, 0) <> 0
), r AS (
    SELECT * FROM s
    UNION ALL
    SELECT h.site_id, h.hsg_id, h.dt, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL
    FROM h WHERE h.dt IS NOT NULL AND NOT EXISTS (SELECT 1 FROM s WHERE s.site_id = h.site_id AND s.hsg_id = h.hsg_id)
)
SELECT (r.site_id || '|' || r.hsg_id || '|' || COALESCE(r.gnd, '') || '|' || COALESCE(to_char(r.new_arrv_dt, 'YYYY-MM-DD'), ''))::varchar,
       r.hsg_rplcmt_sk, r.usr_id, r.site_id, r.hsg_id, r.dt::timestamp, r.rcrd_dt, r.gnd, r.balance_qty, r.new_arrv_dt,
       r.new_arrv_qty, r.tfr_qty, r.rcv_qty, r.died_tot, r.dscrd_tot, r.brdr_sale_tot, r.net_qty,
       c.temp_mnng, c.temp_evnng, c.temp_avg, c.hmd_mnng, c.hmd_evnng, c.hmd_avg
FROM r
LEFT JOIN LATERAL (SELECT * FROM hsg_temp_hmd c WHERE c.site_id = r.site_id AND c.hsg_id = r.hsg_id AND c.txn_dt::date = r.dt
                   ORDER BY c.temp_hmd_sk DESC LIMIT 1) c ON true
ORDER BY r.site_id, r.hsg_id, r.gnd, r.new_arrv_dt
$$ LANGUAGE sql STABLE;
