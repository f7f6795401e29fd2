-- Transfer, breeder movements (MVTController) and the movement reports (RPTController TFRRPTDT01/02,
-- MVTCOSRPT01). A transfer document (BRDR_MVMT rows with MVMT_TP 1 and a DOC_CODE) holds one row per breeder
-- in its destination house (HSG_ID); the breeder's row in the house it left has ACTV_ST 2, DEST_HSG_ID = that
-- house and DEST_HSG_DT = the movement date.
SET search_path = dbo, public;

-- The house a document row's breeder came from: its row moved out to this house on this day.
CREATE VIEW v_tfr_mvmt_from AS
SELECT m.*,
       (SELECT f.hsg_id FROM brdr_mvmt f
        WHERE f.site_id = m.site_id AND f.brdr_id = m.brdr_id AND f.dest_hsg_id = m.hsg_id
          AND f.dest_hsg_dt = m.mvmt_dt AND f.actv_st = 2
        ORDER BY f.brdr_mvmt_sk DESC LIMIT 1) AS from_hsg_id
FROM brdr_mvmt m
WHERE m.mvmt_tp = 1 AND m.doc_code IS NOT NULL;

-- Transfer documents, one row per DOC_CODE: site, movement date, destination house and the arrival
-- date the breeders' stock rows are kept under (the edit page posts it again).
CREATE VIEW v_tfrmvtdt01 AS
SELECT doc_code, min(site_id) AS site_id, min(mvmt_dt) AS mvmt_dt, min(hsg_id) AS hsg_id,
       min(new_arrv_dt) AS new_arrv_dt
FROM brdr_mvmt
WHERE mvmt_tp = 1 AND doc_code IS NOT NULL
GROUP BY doc_code;

-- Breeders that may be transferred: the movement rows of known breeders (the page keeps ACTV_ST 0).
CREATE VIEW v_tfrmvtdt02_brdr_list AS
SELECT m.brdr_mvmt_sk, m.site_id, m.hsg_id, m.brdr_id, m.actv_st
FROM brdr_mvmt m
WHERE EXISTS (SELECT 1 FROM mas_brdr_all b WHERE b.brdr_id = m.brdr_id);

-- Movement rows of transfer documents, one per breeder moved, with the house it came from.
CREATE VIEW v_tfrrptdt01 AS
SELECT brdr_mvmt_sk, site_id, doc_code, mvmt_dt, brdr_id, from_hsg_id, hsg_id
FROM v_tfr_mvmt_from;

-- Cost report lines: each breeder moved with its saved depreciation (the newest): cost, depreciation
-- booked so far (cost less book value) and the net cost (book value) that moves with it.
CREATE VIEW v_rpt_mvmt_cost_dtl AS
SELECT m.brdr_mvmt_sk, m.site_id, m.doc_code, m.mvmt_dt, m.brdr_id, m.brdr_tp, m.from_hsg_id, m.hsg_id,
       COALESCE(d.cost_amt, 0) AS cost_amt,
       COALESCE(d.cost_amt - d.book_val, 0) AS brd_dprc_sum,
       COALESCE(d.book_val, 0) AS net_cost_amt
FROM v_tfr_mvmt_from m
LEFT JOIN LATERAL (SELECT x.cost_amt, x.book_val FROM brdr_dprc x WHERE x.brdr_id = m.brdr_id
                   ORDER BY x.brdr_dprc_sk DESC LIMIT 1) d ON true;

-- Cost report header, one row per document: houses, number of breeders and the sums of the lines.
CREATE VIEW v_rpt_mvmt_cost_hdr AS
SELECT doc_code, min(site_id) AS site_id, min(mvmt_dt) AS mvmt_dt, min(from_hsg_id) AS from_hsg_id,
       min(hsg_id) AS hsg_id, count(*)::integer AS brdr_qty, sum(cost_amt) AS cost_amt,
       sum(brd_dprc_sum) AS brd_dprc_sum, sum(net_cost_amt) AS net_cost_amt
FROM v_rpt_mvmt_cost_dtl
GROUP BY doc_code;
