-- Transfer documents are numbered "TRS" + site + yy + "-" + NNNN; the next number is read back from the
-- last one with the length of the site id (MAS_SITE.SITE_ID_DIGITS), which the seed's sites lack.
SET search_path = dbo, public;

UPDATE mas_site SET site_id_digits = length(site_id) WHERE site_id_digits IS NULL;
