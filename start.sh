#!/usr/bin/env bash
# 启动两癌筛查后端：MariaDB、建库并装载 sql/（库不存在时）、构建、fastcgi-mono-server4 与 nginx（只在 127.0.0.1）。
# ./start.sh 启动并打印地址；./start.sh stop 停止 fastcgi-mono-server4 与 nginx。
set -e
cd "$(dirname "$0")"
root=$(pwd)
if [ "$1" = "stop" ]; then
    [ -f web/nginx.pid ] && nginx -p "$root/web/" -c nginx.conf -s stop || true
    [ -f web/fastcgi.pid ] && kill "$(cat web/fastcgi.pid)" 2>/dev/null || true
    rm -f web/fastcgi.pid
    exit 0
fi
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
if ! mysql -e "use lasc_fn" 2>/dev/null; then
    mysql -e "create database lasc_dm character set utf8mb4; create database lasc_fn character set utf8mb4;
        create user if not exists 'lasc'@'localhost' identified by 'lasc'; create user if not exists 'lasc'@'127.0.0.1' identified by 'lasc';
        grant all on lasc_dm.* to 'lasc'@'localhost'; grant all on lasc_fn.* to 'lasc'@'localhost';
        grant all on lasc_dm.* to 'lasc'@'127.0.0.1'; grant all on lasc_fn.* to 'lasc'@'127.0.0.1';"
    mysql < sql/schema.sql
    mysql < sql/seed.sql
fi
dotnet build AppLasc.csproj -nologo -v q
mkdir -p web/tmp
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$root/web" /socket=tcp:127.0.0.1:9000 > web/fastcgi.log 2>&1 &
echo $! > web/fastcgi.pid
nginx -p "$root/web/" -c nginx.conf
for i in $(seq 1 60); do
    curl -sf -o /dev/null "http://127.0.0.1:8080/lasc.ashx" && break
    sleep 1
done
echo "http://127.0.0.1:8080/lasc.ashx"
