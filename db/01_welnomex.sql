-- WELNOMEX_DBEntities: the users and the sites each may work on.
SET search_path = dbo, public;

CREATE TABLE mas_usr (
    usr_id integer NOT NULL,
    site_id varchar NOT NULL,
    PRIMARY KEY (usr_id, site_id)
);
