#!/usr/bin/env bash
# 编译并运行测试（测试库 syrovio_phone_test）
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh syrovio_phone_test
dotnet test tests/Syrovio.Phone.Tests.csproj
