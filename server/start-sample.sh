#!/bin/bash
# Starts the server program on the sample of stubs/sample, with a fresh copy of its registry.
set -euo pipefail
here="$(cd "$(dirname "$0")/.." && pwd)"
dotnet build -v q "$here/server/CongestionServer.csproj" >/dev/null
export WL_REGISTRY="${WL_REGISTRY:-$(mktemp -d)/registry}"
[ -d "$WL_REGISTRY" ] || cp -r "$here/stubs/sample/registry" "$WL_REGISTRY"
export WL_DEVICE_STATE="$here/stubs/sample/device.state"
exec mono "$here/server/bin/Debug/net48/CongestionServer.exe" "$@"
