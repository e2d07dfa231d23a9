#!/usr/bin/env bash
# Installs and starts PostgreSQL, the server behind the SMO stand-in, and loads SampleDb.sql into it.
set -e
dpkg -s postgresql > /dev/null 2>&1 || { apt-get update && apt-get install -y postgresql; }
service postgresql start
runuser -u postgres -- psql -v ON_ERROR_STOP=1 -f - < "$(dirname "$0")/SampleDb.sql"
