#!/bin/sh
# Installs what the site needs, starts PostgreSQL and loads db/alarm.sql (anew each run).
set -e
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v pg_ctlcluster >/dev/null || ! command -v nginx >/dev/null || ! [ -f /usr/lib/mono/4.5/System.Web.dll ] || ! odbcinst -q -d -n "PostgreSQL Unicode" >/dev/null 2>&1; then
  apt-get update
  apt-get install -y mono-complete mono-fastcgi-server4 nginx postgresql unixodbc odbc-postgresql
fi
service postgresql start
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='alarm'\"" | grep -q 1 ||
  su postgres -c "psql -c \"CREATE ROLE alarm LOGIN PASSWORD 'alarm'\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='alarm'\"" | grep -q 1 ||
  su postgres -c "createdb -O alarm alarm"
PGPASSWORD=alarm psql -q -h 127.0.0.1 -U alarm -d alarm -v ON_ERROR_STOP=1 -f db/alarm.sql
