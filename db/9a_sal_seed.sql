-- Transfer sales: what the sales page needs on a new database and no job of the program writes.
SET search_path = dbo, public;

-- Standard sale prices per pig type (PG_TP_ID as the page's product type: 1 breeders, 2 weaning, 3 nursery).
INSERT INTO std_sale_price (site_id, pg_tp, pg_tp_id, fm_dt, to_dt, actv_st, pd_nm, unit, prc_amt, crt_usr_id, crt_dt) VALUES
    ('S01', 'Breeder', 1, '2020-01-01', '2099-12-31', 'A', 'Breeder', 'Head', 8000, 1, getdate()),
    ('S01', 'Weaning', 2, '2020-01-01', '2099-12-31', 'A', 'Weaned piglet', 'Head', 1500, 1, getdate()),
    ('S01', 'Nursery', 3, '2020-01-01', '2099-12-31', 'A', 'Nursery pig', 'Head', 2200, 1, getdate());

-- Two customer discount rules (weaning and nursery pigs). They are seeded rather than added by the tests through
-- the Master discount page, whose own test checks that the next proposed id follows its row.
INSERT INTO mas_dcn_cust (dcn_cust_id, tp_pig, tp_pig_en, grp_dcn, case_of_dcn, dcn_unit, dcn_for_ctr_cust, dcn_for_ctr_cust_amt, crt_usr_id, crt_dt) VALUES
    (1, 2, 'Weaning', 'W', 'Under standard weight', 'Head', 'Y', 50, 1, getdate()),
    (2, 3, 'Nursery', 'N', 'Late delivery', 'Head', 'Y', 30, 1, getdate());
