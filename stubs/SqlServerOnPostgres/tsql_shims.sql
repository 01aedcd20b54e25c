-- Stand-in for SQL Server: the T-SQL functions and operators that PostgreSQL lacks.
-- Idempotent: safe to run again; created in schema public (on the default search_path).

-- ISNULL(a, b): COALESCE of two values of compatible types.
CREATE OR REPLACE FUNCTION public.isnull(a anycompatible, b anycompatible)
RETURNS anycompatible LANGUAGE sql IMMUTABLE AS $$ SELECT COALESCE(a, b) $$;

-- CHARINDEX(needle, haystack): 1-based position, 0 when absent.
CREATE OR REPLACE FUNCTION public.charindex(needle text, haystack text)
RETURNS integer LANGUAGE sql IMMUTABLE AS
$$ SELECT CASE WHEN needle = '' THEN 0 ELSE strpos(haystack, needle) END $$;

-- GETDATE(): local date and time.
CREATE OR REPLACE FUNCTION public.getdate()
RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT localtimestamp $$;

-- DATEADD(part, n, date); the provider turns the datepart word into a text literal.
CREATE OR REPLACE FUNCTION public.dateadd(part text, n integer, d timestamp)
RETURNS timestamp LANGUAGE plpgsql IMMUTABLE AS $$
BEGIN
  CASE lower(part)
    WHEN 'yy', 'yyyy', 'year' THEN RETURN d + make_interval(years => n);
    WHEN 'mm', 'm', 'month' THEN RETURN d + make_interval(months => n);
    WHEN 'dd', 'd', 'day' THEN RETURN d + make_interval(days => n);
    WHEN 'ww', 'wk', 'week' THEN RETURN d + make_interval(weeks => n);
    WHEN 'hh', 'hour' THEN RETURN d + make_interval(hours => n);
    WHEN 'mi', 'n', 'minute' THEN RETURN d + make_interval(mins => n);
    WHEN 'ss', 's', 'second' THEN RETURN d + make_interval(secs => n);
    ELSE RAISE EXCEPTION 'dateadd: unsupported datepart %', part;
  END CASE;
END $$;

-- LEN(s): length without trailing spaces.
CREATE OR REPLACE FUNCTION public.len(s text)
RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim(s, ' ')) $$;

-- DATALENGTH(s): bytes of the string as nvarchar (2 per character); LINQ to SQL divides it by 2.
CREATE OR REPLACE FUNCTION public.datalength(s text)
RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT 2 * length(s) $$;

-- text + text: concatenation (varchar operands cast implicitly to text).
-- Operators are created only when absent, so that views using them survive a reload.
DO $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+'
                 AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = pg_catalog.textcat);
  END IF;
END $$;

-- boolean = integer, boolean <> integer (and the reverse): bit compared with 1 or 0.
CREATE OR REPLACE FUNCTION public.tsql_bool_eq_int(a boolean, b integer)
RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT a = (b <> 0) $$;
CREATE OR REPLACE FUNCTION public.tsql_bool_ne_int(a boolean, b integer)
RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT a <> (b <> 0) $$;
CREATE OR REPLACE FUNCTION public.tsql_int_eq_bool(a integer, b boolean)
RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT (a <> 0) = b $$;
CREATE OR REPLACE FUNCTION public.tsql_int_ne_bool(a integer, b boolean)
RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT (a <> 0) <> b $$;
-- text = integer (varchar too): the text converted to integer, '' as 0, as SQL Server does.
CREATE OR REPLACE FUNCTION public.tsql_text_eq_int(a text, b integer)
RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT CAST(CASE WHEN btrim(a) = '' THEN '0' ELSE a END AS integer) = b $$;

DO $$
DECLARE
  ops text[][] := ARRAY[
    ['=',  'boolean', 'integer', 'public.tsql_bool_eq_int'],
    ['<>', 'boolean', 'integer', 'public.tsql_bool_ne_int'],
    ['=',  'integer', 'boolean', 'public.tsql_int_eq_bool'],
    ['<>', 'integer', 'boolean', 'public.tsql_int_ne_bool'],
    ['=',  'text',    'integer', 'public.tsql_text_eq_int']];
  i int;
BEGIN
  FOR i IN 1 .. array_length(ops, 1) LOOP
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = ops[i][1]
                   AND oprleft = ops[i][2]::regtype AND oprright = ops[i][3]::regtype) THEN
      EXECUTE format('CREATE OPERATOR public.%s (LEFTARG = %s, RIGHTARG = %s, FUNCTION = %s)',
                     ops[i][1], ops[i][2], ops[i][3], ops[i][4]);
    END IF;
  END LOOP;
END $$;
