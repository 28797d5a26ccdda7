#!/bin/bash
# Builds and runs the example against the server program started by server/start-sample.sh.
set -euo pipefail
here="$(cd "$(dirname "$0")/.." && pwd)"
dotnet build -v q "$here/example/Example.csproj" >/dev/null
export WL_REGISTRY="${WL_REGISTRY:-${TMPDIR:-/tmp}/wl-sample-registry}"
exec mono "$here/example/bin/Debug/net48/Example.exe" "$@"
