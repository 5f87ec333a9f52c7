#!/bin/bash
# Builds everything and runs all tests (./run.sh test), or starts the tool (./run.sh tool) or its
# updater (./run.sh updater) in a scratch copy of the stand-in game folder stubs/game, with the
# other stand-ins of stubs/ in place. See README.md.
set -e
cd "$(dirname "$0")"
root=$PWD
mode=$1
case "$mode" in
  test|tool|updater) ;;
  *) echo "usage: $0 test|tool|updater" >&2; exit 2;;
esac

# On a machine without a display the programs run on a virtual one
headless()
{
  if [ -n "$DISPLAY" ]; then "$@"; else xvfb-run -a -s "-screen 0 1280x1024x24" "$@"; fi
}

mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/libuser32.so stubs/user32/user32.c
for project in MQELDiagnostics/MQELDiagnostics.csproj MQELDiagnostics/Updater/MQELDiagnosticsUpdater.csproj stubs/DXSetup/DXSetup.csproj; do
  dotnet build -nologo -v q -clp:NoSummary "$project"
done
# Restored here, as the stand-in server below serves no package registry
[ "$mode" != test ] || dotnet restore -v q tests
tool=$root/MQELDiagnostics/bin/Debug/net48
updater=$root/MQELDiagnostics/Updater/bin/Debug/net48

scratch=$(mktemp -d)
export MONO_IOMAP=all
export LD_LIBRARY_PATH=$root/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}
export PATH=$root/stubs/commands:$PATH
export SystemRoot=$root/stubs/windows
export MONO_EVENTLOG_TYPE=local:$scratch/eventlog
mkdir -p "$scratch/eventlog/Application" "$scratch/server"
# The download servers' certificate, trusted by Mono through a user store of this run
openssl req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=stand-in -addext subjectAltName=DNS:updates.example,DNS:static.example \
  -keyout "$scratch/key.pem" -out "$scratch/cert.pem" 2> /dev/null
export XDG_CONFIG_HOME=$scratch/config
cert-sync --quiet --user "$scratch/cert.pem"
python3 stubs/server.py "$scratch/server" "$scratch/cert.pem" "$scratch/key.pem" > "$scratch/port" &
server=$!
trap 'kill $server; rm -rf "$scratch"' EXIT
until [ -s "$scratch/port" ]; do sleep 0.1; done
export http_proxy=http://127.0.0.1:$(cat "$scratch/port")

if [ "$mode" = test ]; then
  export STUB_SERVER_FOLDER=$scratch/server
  headless dotnet test tests "${@:2}"
  exit
fi

# The download server: the DirectX redistributable, and the tool from UPDATE_FROM (default: this build)
mkdir -p "$scratch/server/static.example/tools" "$scratch/server/updates.example/mqel/mightyquest/Tools"
(cd stubs/DXSetup/bin/Debug/net48 && python3 -m zipfile -c "$scratch/server/static.example/tools/directx_Jun2010_redist.zip" DXSetup.exe)
from=${UPDATE_FROM:-$tool}
(cd "$from" && python3 -m zipfile -c "$scratch/server/updates.example/mqel/mightyquest/Tools/MQELDiagnostics.zip" *.exe *.dll)
printf '%s' "$(md5sum "$from/MQELDiagnostics.exe" | cut -d' ' -f1)" > "$scratch/server/updates.example/mqel/mightyquest/Tools/MQELDiagnostics.md5"

cp -r stubs/game "$scratch/game"
cp "$updater"/* "$scratch/game/Tools/"
cp "$tool"/* "$scratch/game/Tools/"
cd "$scratch/game/Tools"
echo "Running in $PWD"
if [ "$mode" = tool ]; then
  # A process is named after its executable, which under Mono is the runtime: a copy named as the
  # tool's process is on Windows lets the updater see that the tool runs
  cp "$(readlink -f "$(command -v mono)")" "$scratch/MQELDiagnostics"
  headless "$scratch/MQELDiagnostics" MQELDiagnostics.exe
else
  # The updater starts the tool and ends; the run lasts until the tool ends too
  headless bash -c 'mono MQELDiagnosticsUpdater.exe; while pgrep -f "[M]QELDiagnostics[.]exe" > /dev/null; do sleep 1; done'
fi
