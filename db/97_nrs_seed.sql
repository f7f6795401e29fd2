-- Nursery: a second nursery house on S01 whose id contains S01-C1's (S01-C10), as nursery sites number their houses.
SET search_path = dbo, public;

INSERT INTO mas_hsg (hsg_id, hsg_code, hsg_dsc, site_id, hsg_tp_code, hsg_tp_nm, zon, seq, cost_grp, cost_grp_dsc, crt_usr_id, crt_dt)
VALUES ('S01-C10', 'C10', 'Nursery 10', 'S01', 'C', 'Nursery', 'Z1', '3', 'C', 'Nursery', 1, getdate());
