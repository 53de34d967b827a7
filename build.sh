#!/usr/bin/env bash
# Builds every project; "bash build.sh test" then runs the tests under Mono in a virtual display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Games.sln -c Release -nologo -v q
if [ "${1:-}" = "test" ]; then
	runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
	cd tests/Games.Tests/bin/Release
	xvfb-run -a mono "$runner" Games.Tests.dll -parallel none -noshadow
fi
