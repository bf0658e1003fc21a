#!/usr/bin/env bash
# The test command: starts MariaDB with the database rennera (scripts/db.sh), builds the whole
# solution and runs the tests. Arguments go to dotnet test.
set -euo pipefail
cd "$(dirname "$0")/.."

bash scripts/db.sh
dotnet build OneStopProgrammer.slnx
dotnet test tests/OneStopProgrammer.Tests.csproj --no-build "$@"
