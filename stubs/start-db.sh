#!/usr/bin/env bash
# Installs and starts PostgreSQL, the server behind the SMO stand-in, and loads SampleDb.sql into it.
set -e
command -v pg_ctlcluster > /dev/null || { apt-get update && apt-get install -y postgresql; }
service postgresql start
runuser -u postgres -- psql -v ON_ERROR_STOP=1 -f - < "$(dirname "$0")/SampleDb.sql"
