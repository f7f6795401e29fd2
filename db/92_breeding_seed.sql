-- Breeding: the PS breeder pages offer the sites of company APH (BPSController MASBPSDT02/03), so the seed
-- has that company with one site and a replacement-breeder house on it.
SET search_path = dbo, public;

INSERT INTO mas_company (co_id, co_nm_th, co_nm_en, crt_usr_id, crt_dt) VALUES ('APH', 'ฟาร์มพ่อแม่พันธุ์', 'Parent-stock farms', 1, getdate());

INSERT INTO mas_site (site_id, site_nm_th, site_nm_en, co_code, co_nm, site_nm_abr, f_brdr, f_pig, crt_usr_id, crt_dt) VALUES
    ('P01', 'ฟาร์มพ่อแม่พันธุ์ 1', 'PS farm 1', 'APH', 'Parent-stock farms', 'P1', 1, 0, 1, getdate());

INSERT INTO mas_hsg (hsg_id, hsg_code, hsg_dsc, site_id, hsg_tp_code, hsg_tp_nm, zon, seq, cost_grp, cost_grp_dsc, crt_usr_id, crt_dt) VALUES
    ('P01-RB1', 'RB1', 'Replacement breeder 1', 'P01', 'RB', 'Replacement breeder', 'Z1', '6', 'RB', 'Replacement breeder', 1, getdate());
