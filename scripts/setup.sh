#!/usr/bin/env bash
# 安装缺少的软件（Mono），启动 PostgreSQL，建立角色、数据库和表（不删除已有数据）
# 用法: scripts/setup.sh [数据库名 ...]，默认 syrovio_phone
set -e
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update && apt-get install -y mono-complete postgresql
fi
pg_isready -q || pg_ctlcluster 15 main start
psql_admin() { su postgres -c "psql -tAc \"$1\""; }
[ "$(psql_admin "SELECT 1 FROM pg_roles WHERE rolname='syrovio'")" = 1 ] \
    || psql_admin "CREATE ROLE syrovio LOGIN PASSWORD 'syrovio'"
for db in "${@:-syrovio_phone}"; do
    [ "$(psql_admin "SELECT 1 FROM pg_database WHERE datname='$db'")" = 1 ] \
        || psql_admin "CREATE DATABASE $db OWNER syrovio"
    PGPASSWORD=syrovio PGOPTIONS=--client-min-messages=warning psql -h 127.0.0.1 -U syrovio -d "$db" -v ON_ERROR_STOP=1 -q -o /dev/null -f src/Data/syrovio_phone.sql
done
