#!/usr/bin/env bash
# Builds and starts the service (scripts/start.sh), then runs the tests in tests/ against it.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
bash "$root/scripts/start.sh"
dotnet test "$root/tests/BackendTests.csproj" -nologo
