#!/usr/bin/env bash
# Creates the queue, HIS and face databases with user peldevio/peldevio on this machine's MariaDB and
# PostgreSQL, and loads the schema scripts beside this file into them (each run starts from empty databases).
set -euo pipefail
cd "$(dirname "$0")"
mariadb <<'SQL'
DROP DATABASE IF EXISTS peldevio; CREATE DATABASE peldevio CHARACTER SET utf8mb4;
DROP DATABASE IF EXISTS hos; CREATE DATABASE hos CHARACTER SET utf8mb4;
DROP DATABASE IF EXISTS face; CREATE DATABASE face CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'peldevio'@'127.0.0.1' IDENTIFIED BY 'peldevio';
CREATE USER IF NOT EXISTS 'peldevio'@'localhost' IDENTIFIED BY 'peldevio';
GRANT ALL ON peldevio.* TO 'peldevio'@'127.0.0.1'; GRANT ALL ON hos.* TO 'peldevio'@'127.0.0.1'; GRANT ALL ON face.* TO 'peldevio'@'127.0.0.1';
GRANT ALL ON peldevio.* TO 'peldevio'@'localhost'; GRANT ALL ON hos.* TO 'peldevio'@'localhost'; GRANT ALL ON face.* TO 'peldevio'@'localhost';
SET GLOBAL log_bin_trust_function_creators = 1;
SQL
mariadb peldevio < peldevio.sql
mariadb hos < his.sql
mariadb face < face.sql
su postgres -c "psql -q -c 'DROP DATABASE IF EXISTS hos'" 
su postgres -c "psql -q -c \"DO \\\$\\\$BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname='peldevio') THEN CREATE ROLE peldevio LOGIN PASSWORD 'peldevio'; END IF; END\\\$\\\$\" -c 'CREATE DATABASE hos OWNER peldevio'"
PGPASSWORD=peldevio psql -q -h 127.0.0.1 -U peldevio -d hos -v ON_ERROR_STOP=1 -f his_pg.sql
