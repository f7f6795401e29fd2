-- A few parent-stock breeders, so that the depreciation list has rows on a new database.
SET search_path = dbo, public;

INSERT INTO mas_brdr_all (brdr_id, brdr_id_used, brdr_tp, gne, gnd, dob, dt_rcvd, dt_used, st, site_id_orig, hsg_id_orig, crt_dt) VALUES
    ('1001', '1001', 'PS', 'LW', 'F', '2023-01-10', '2023-06-01', '2023-08-01', 'A', 'S01', 'S01-A1', getdate()),
    ('1002', '1002', 'PS', 'LW', 'F', '2023-01-12', '2023-06-01', '2023-08-01', 'A', 'S01', 'S01-B1', getdate()),
    ('2001', '2001', 'PS', 'DU', 'M', '2023-02-03', '2023-07-15', NULL, 'A', 'S02', 'S02-AI1', getdate());
