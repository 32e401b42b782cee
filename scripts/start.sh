#!/usr/bin/env bash
# 启动程序：安装缺少的软件，启动 PostgreSQL 并建库，编译，启动 PMS 替身，然后在 src/bin 下用 Mono 运行
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh
dpkg -s fonts-wqy-microhei >/dev/null 2>&1 || apt-get install -y fonts-wqy-microhei
dotnet build src/Syrovio.Phone.csproj
python3 stubs/pms_stub.py > stubs/pms_stub.log 2>&1 &
trap "kill $!" EXIT
cd src/bin && mono Syrovio.Phone.exe
