#!/bin/bash
# Starts the server program on the sample of stubs/sample. The registry is the folder WL_REGISTRY
# names, by default a copy of the sample's made on first use, which the example shares; the driver
# store (WL_DRIVER_STORE) is a folder beside it. The sample's INF goes in the program's folder.
set -euo pipefail
here="$(cd "$(dirname "$0")/.." && pwd)"
dotnet build -v q "$here/server/CongestionServer.csproj" >/dev/null
export WL_REGISTRY="${WL_REGISTRY:-${TMPDIR:-/tmp}/wl-sample-registry}"
[ -d "$WL_REGISTRY" ] || cp -r "$here/stubs/sample/registry" "$WL_REGISTRY"
export WL_DEVICE_STATE="$here/stubs/sample/device.state"
export WL_DRIVER_STORE="${WL_DRIVER_STORE:-$(dirname "$WL_REGISTRY")/wl-sample-drivers}"
cp "$here/stubs/sample/virtwl.inf" "$here/server/bin/Debug/net48/"
exec mono "$here/server/bin/Debug/net48/CongestionServer.exe" "$@"
