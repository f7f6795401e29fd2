-- Transfer sales (SAL): the sales document list and the views of the printed delivery notes.
-- The prints filter every view by SITE_ID, DOC_CODE and MVMT_DT, so the sales views show the
-- document's SALE_DOC_ID and SALE_DT under those names.
SET search_path = dbo, public;

-- One row per sales document, with the customer's name (the first MAS_CST of its account number).
CREATE VIEW v_tfrsaldt01 AS
SELECT h.sale_doc_id, h.site_id, h.sale_dt, h.pd_tp, h.cst_id,
       (SELECT c.nm FROM mas_cst c WHERE c.ac_nbr = h.cst_id ORDER BY c.cst_sk LIMIT 1) AS cst_nm,
       h.net_prc_amt
FROM avy_sales_hdr h;

-- The company name and the site's address for the report headers, one row per site.
CREATE VIEW v_rpt_com_adr AS
SELECT s.site_id,
       (SELECT c.co_nm_th FROM mas_company c WHERE c.co_id = s.co_code ORDER BY c.co_sk LIMIT 1) AS co_nm_th,
       COALESCE((SELECT c.co_nm_en FROM mas_company c WHERE c.co_id = s.co_code ORDER BY c.co_sk LIMIT 1), s.co_nm) AS co_nm_en,
       s.adr
FROM mas_site s;

-- Header of a delivery note: the document, its customer with the first address, the signatories.
CREATE VIEW v_rpt_sal_hdr AS
SELECT h.site_id, h.sale_doc_id AS doc_code, h.sale_dt AS mvmt_dt, h.pd_tp, h.cst_id,
       (SELECT c.nm FROM mas_cst c WHERE c.ac_nbr = h.cst_id ORDER BY c.cst_sk LIMIT 1) AS cst_nm,
       (SELECT concat_ws(' ', a.str_nbr, a.bld_cmpm, a.str, a.city, a.cnty, a.ste, a.zip_code)
        FROM mas_cst_adr a WHERE a.cs_ac_nbr = h.cst_id ORDER BY a.cst_adr_sk LIMIT 1) AS cst_adr,
       h.wght_ppr_id, h.net_prc_amt, h.consignee, h.shipper, h.auditer, h.signatory
FROM avy_sales_hdr h;

-- Lines of a delivery note, in their order.
CREATE VIEW v_rpt_sal_dtl AS
SELECT d.avy_sale_dtl_sk, h.site_id, h.sale_doc_id AS doc_code, h.sale_dt AS mvmt_dt, d.seq, d.hsg_id,
       d.brdr_id, d.gnd, d.brdr_f, d.pd_amt, d.pd_wght, d.pd_wght_av
FROM avy_sales_dtl d
JOIN avy_sales_hdr h ON h.sale_doc_id = d.sale_doc_id
ORDER BY h.sale_doc_id, d.seq;

-- Price footer of a nursery delivery note.
CREATE VIEW v_rpt_sal_nrsry_fotr AS
SELECT h.site_id, h.sale_doc_id AS doc_code, h.sale_dt AS mvmt_dt, f.pd_desc, f.pd_tot_qty, f.pd_per_unit,
       f.std_wght, f.exd_std_wght, f.exd_std_wght_per_unit, f.vcne_desc, f.vcne_per_unit, f.lgst_desc,
       f.lgst_per_unit, f.othr_pls_desc, f.othr_pls_per_unit, f.othr_mns_1_desc, f.othr_mns_1_per_unit,
       f.othr_mns_2_desc, f.othr_mns_2_per_unit, f.av_wght, f.net_wght, f.tot_amt, f.dis_amt, f.net_amt
FROM avy_sales_fotr_nrsry f
JOIN avy_sales_hdr h ON h.sale_doc_id = f.sale_doc_id;

-- Price footer of a weaning delivery note.
CREATE VIEW v_rpt_sal_wnng_fotr AS
SELECT h.site_id, h.sale_doc_id AS doc_code, h.sale_dt AS mvmt_dt, f.pd_desc, f.pd_tot_qty, f.pd_per_unit,
       f.vcne_desc, f.vcne_per_unit, f.lgst_desc, f.lgst_per_unit, f.othr_pls_desc, f.othr_pls_per_unit,
       f.othr_mns_1_desc, f.othr_mns_1_per_unit, f.othr_mns_2_desc, f.othr_mns_2_per_unit,
       f.av_wght, f.net_wght, f.tot_amt, f.dis_amt, f.net_amt
FROM avy_sales_fotr_wnng f
JOIN avy_sales_hdr h ON h.sale_doc_id = f.sale_doc_id;
