#!/usr/bin/env bash
# Installs what is missing (mono-devel, libgdiplus, xvfb, mariadb-server), starts Xvfb, MariaDB
# with the JalneDex database and the SQL Server stand-in, then runs the whole test suite.
set -e
cd "$(dirname "$0")"
missing=$(for p in mono-devel libgdiplus xvfb mariadb-server; do dpkg -s $p >/dev/null 2>&1 || echo $p; done)
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi
started=""
trap '[ -z "$started" ] || kill $started 2>/dev/null' EXIT
if [ -z "$DISPLAY" ]; then
    Xvfb :99 >/dev/null 2>&1 &
    started="$started $!"
    export DISPLAY=:99
fi
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null 2>&1
mysql -e "DROP DATABASE IF EXISTS jalnedex; CREATE DATABASE jalnedex CHARACTER SET utf8mb4;
  CREATE USER IF NOT EXISTS jalnedex@'127.0.0.1' IDENTIFIED BY 'jalnedex'; GRANT ALL ON jalnedex.* TO jalnedex@'127.0.0.1';"
mysql jalnedex < JalneDex/schema.sql
dotnet build stubs/SqlServer/SqlServerStandIn.csproj -v q -nologo
mono stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe >/tmp/SqlServerStandIn.log 2>&1 &
started="$started $!"
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.2; done
export MONO_IOMAP=all
dotnet test tests/Tests.csproj
