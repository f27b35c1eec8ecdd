-- Stand-in for the Oracle server: Oracle's to_date(s, fmt) and to_number(s), which MariaDB lacks,
-- as stored functions in its Oracle mode. Loaded with: mariadb --delimiter=/
CREATE OR REPLACE FUNCTION to_date(s VARCHAR2, fmt VARCHAR2) RETURN DATE AS
BEGIN
  RETURN STR_TO_DATE(s, REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(LOWER(fmt), 'yyyy', '%Y'), 'hh24', '%H'), 'mi', '%i'), 'mm', '%m'), 'dd', '%d'), 'ss', '%s'));
END;
/
CREATE OR REPLACE FUNCTION to_number(s VARCHAR2) RETURN NUMBER AS
BEGIN
  RETURN CAST(s AS DOUBLE);
END;
/
