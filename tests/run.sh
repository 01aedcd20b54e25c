#!/usr/bin/env bash
# Starts PostgreSQL, makes a fresh database hjgldb with the T-SQL shims and the schema, then builds and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
pg_ctlcluster 15 main start 2>/dev/null || true
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE hjgl LOGIN PASSWORD ''hjgl''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'hjgl')\gexec
DROP DATABASE IF EXISTS hjgldb WITH (FORCE);
CREATE DATABASE hjgldb OWNER hjgl;
SQL
PGPASSWORD=hjgl psql -h 127.0.0.1 -U hjgl -d hjgldb -q -v ON_ERROR_STOP=1 \
  -f stubs/SqlServerOnPostgres/tsql_shims.sql -f DataBase/HJGLDB.sql
dotnet test tests/BLL.Tests
