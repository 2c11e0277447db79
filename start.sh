#!/usr/bin/env bash
# Builds the updater, the stand-in module and the pseudo-terminal shim, joins the updater and the
# stand-in module with a socat cable and starts the updater; closing its window ends the rest.
set -e
cd "$(dirname "$0")"
dotnet build src
dotnet build stubs/WifiModule
gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
dir=$(mktemp -d)
socat pty,raw,echo=0,link=$dir/ttyUpdater pty,raw,echo=0,link=$dir/ttyModule &
cable=$!
trap 'kill $module $cable' EXIT
sleep 1
export LD_PRELOAD=$PWD/stubs/ptyshim.so MONO_IOMAP=all
mono stubs/WifiModule/bin/Debug/net48/WifiModule.exe $dir/ttyModule 1234 WIFI-MODULE /tmp/module-image.bin &
module=$!
echo "Port: $dir/ttyUpdater"
mono src/bin/Debug/net48/BCD536HP_Wifi_Updater.exe
