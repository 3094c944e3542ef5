#!/bin/sh
# Builds the site, starts PostgreSQL and serves the site at http://127.0.0.1:8080/ (Ctrl+C stops it).
set -e
cd "$(dirname "$0")"
dotnet build src
service postgresql start
mkdir -p obj
fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:9000 &
trap 'kill $!' EXIT INT TERM
nginx -p "$PWD" -c host/nginx.conf
