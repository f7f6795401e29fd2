-- Schema dbo, and the T-SQL built-ins that the program's SQL uses and PostgreSQL lacks, under the same names.
CREATE SCHEMA IF NOT EXISTS dbo;
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET search_path = dbo, public', current_database()); END $$;
SET search_path = dbo, public;

CREATE FUNCTION getdate() RETURNS timestamp AS $$ SELECT LOCALTIMESTAMP(3)::timestamp $$ LANGUAGE sql STABLE;

-- The datepart words of SQL Server and their abbreviations.
CREATE FUNCTION tsql_part(part text) RETURNS text AS $$
    SELECT CASE lower(part)
        WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year' WHEN 'qq' THEN 'quarter' WHEN 'q' THEN 'quarter'
        WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month' WHEN 'dy' THEN 'doy' WHEN 'y' THEN 'doy' WHEN 'dayofyear' THEN 'doy'
        WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day' WHEN 'wk' THEN 'week' WHEN 'ww' THEN 'week'
        WHEN 'dw' THEN 'weekday' WHEN 'hh' THEN 'hour' WHEN 'mi' THEN 'minute' WHEN 'n' THEN 'minute'
        WHEN 'ss' THEN 'second' WHEN 's' THEN 'second' WHEN 'ms' THEN 'millisecond'
        ELSE lower(part) END
$$ LANGUAGE sql IMMUTABLE;

CREATE FUNCTION datepart(part text, d timestamp) RETURNS integer AS $$
    SELECT CASE tsql_part(part)
        WHEN 'weekday' THEN extract(dow FROM d)::integer + 1
        WHEN 'millisecond' THEN (extract(milliseconds FROM d)::integer % 1000)
        ELSE date_part(tsql_part(part), d)::integer END
$$ LANGUAGE sql IMMUTABLE;

-- DATEDIFF counts the boundaries crossed between a and b, as SQL Server does.
CREATE FUNCTION datediff(part text, a timestamp, b timestamp) RETURNS integer AS $$
    SELECT CASE tsql_part(part)
        WHEN 'year' THEN extract(year FROM b)::integer - extract(year FROM a)::integer
        WHEN 'quarter' THEN (extract(year FROM b)::integer * 4 + extract(quarter FROM b)::integer) - (extract(year FROM a)::integer * 4 + extract(quarter FROM a)::integer)
        WHEN 'month' THEN (extract(year FROM b)::integer * 12 + extract(month FROM b)::integer) - (extract(year FROM a)::integer * 12 + extract(month FROM a)::integer)
        WHEN 'week' THEN ((b::date - extract(dow FROM b)::integer) - (a::date - extract(dow FROM a)::integer)) / 7
        WHEN 'hour' THEN (extract(epoch FROM date_trunc('hour', b) - date_trunc('hour', a)) / 3600)::integer
        WHEN 'minute' THEN (extract(epoch FROM date_trunc('minute', b) - date_trunc('minute', a)) / 60)::integer
        WHEN 'second' THEN extract(epoch FROM date_trunc('second', b) - date_trunc('second', a))::integer
        ELSE b::date - a::date END
$$ LANGUAGE sql IMMUTABLE;

CREATE FUNCTION dateadd(part text, n integer, d timestamp) RETURNS timestamp AS $$
    SELECT CASE tsql_part(part)
        WHEN 'quarter' THEN d + make_interval(months => 3 * n)
        WHEN 'week' THEN d + make_interval(weeks => n)
        WHEN 'weekday' THEN d + make_interval(days => n)
        WHEN 'doy' THEN d + make_interval(days => n)
        WHEN 'millisecond' THEN d + n * interval '1 millisecond'
        ELSE d + (n || ' ' || tsql_part(part))::interval END
$$ LANGUAGE sql IMMUTABLE;

-- String concatenation with +.
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
