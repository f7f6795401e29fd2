-- A second replacement house on S01, so that breeders can be moved between replacement houses.
SET search_path = dbo, public;

INSERT INTO mas_hsg (hsg_id, hsg_code, hsg_dsc, site_id, hsg_tp_code, hsg_tp_nm, zon, seq, cost_grp, cost_grp_dsc, crt_usr_id, crt_dt)
VALUES ('S01-R2', 'R2', 'Replacement 2', 'S01', 'R', 'Replacement', 'Z1', '5', 'R', 'Replacement', 1, getdate());
