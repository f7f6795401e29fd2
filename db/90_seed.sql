-- A small seed, so that a new user can sign in and work: one company, two sites, houses of each
-- type the code uses (A mating, B farrowing, C nursery, F finishing, R replacement, RB replacement
-- breeders, AI boar stud), one user (id 1) with access to both sites.
SET search_path = dbo, public;

INSERT INTO mas_company (co_id, co_nm_th, co_nm_en, crt_usr_id, crt_dt) VALUES ('C01', 'บริษัท เวลโน จำกัด', 'Welno Co., Ltd.', 1, getdate());

-- SITE_ID_DIGITS: the length of the site id, by which the next sales and transfer document numbers are cut.
INSERT INTO mas_site (site_id, site_nm_th, site_nm_en, co_code, co_nm, site_nm_abr, f_brdr, f_pig, site_id_digits, crt_usr_id, crt_dt) VALUES
    ('S01', 'ฟาร์ม 1', 'Farm 1', 'C01', 'Welno Co., Ltd.', 'F1', 1, 1, 3, 1, getdate()),
    ('S02', 'ฟาร์ม 2', 'Farm 2', 'C01', 'Welno Co., Ltd.', 'F2', 1, 1, 3, 1, getdate());

INSERT INTO mas_hsg (hsg_id, hsg_code, hsg_dsc, site_id, hsg_tp_code, hsg_tp_nm, zon, seq, cost_grp, cost_grp_dsc, crt_usr_id, crt_dt)
SELECT s.site_id || '-' || t.code || '1', t.code || '1', t.nm || ' 1', s.site_id, t.code, t.nm, 'Z1', t.seq, t.code, t.nm, 1, getdate()
FROM (VALUES ('S01'), ('S02')) AS s(site_id),
     (VALUES ('A', 'Mating', '1'), ('B', 'Farrowing', '2'), ('C', 'Nursery', '3'), ('F', 'Finishing', '4'),
             ('R', 'Replacement', '5'), ('RB', 'Replacement breeder', '6'), ('AI', 'Boar stud', '7')) AS t(code, nm, seq);

INSERT INTO mas_usr (usr_id, site_id) VALUES (1, 'S01'), (1, 'S02');

-- The gender codes that the code uses (GND of breeders and of the daily sheets' rows).
INSERT INTO mas_gnd (gnd, gnd_desc) VALUES
    ('F', 'Female'), ('M', 'Male'), ('X', 'Inseminated sow'), ('P', 'Pregnant sow'),
    ('B', 'Sow that has farrowed'), ('C', 'Piglets');

-- Breeder statuses of an insemination (AVY_BRDR_INSMN.BRDR_ST): 6 when recorded, 7, 8 or 9 after a status change.
INSERT INTO mas_brdr_st (st, des, st_grp, strt_dt) VALUES
    (6, 'Inseminated', 'INSMN', '2000-01-01'), (7, 'Status change 7', 'INSMN', '2000-01-01'),
    (8, 'Status change 8', 'INSMN', '2000-01-01'), (9, 'Status change 9', 'INSMN', '2000-01-01');
