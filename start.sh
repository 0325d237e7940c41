#!/usr/bin/env bash
# Starts the game: the tournament stand-in server (stubs/TournamentServer) on a free 127.0.0.1
# port, then the host (examples/Host) on SCENE (default SplashScene) with this terminal's input.
# The server stops when the host ends.
#   ./start.sh [SCENE]        e.g. ./start.sh AdminScene
# Host commands (one a line): click NAME, call TYPE.METHOD [ARGS], type NAME TEXT, slide NAME VALUE,
# key KEYCODE, wait SECONDS, show, quit (see examples/Host/Program.cs); NAME#N picks the N-th match
# as printed (e.g. click removeButton#2). Buttons that a scene or prefab binds to a method (none are
# bound here) are reached with call, e.g. the popups' buttons:
# call GenericPopupPanel.OnOkClick, call GenericPopupPanel.Close.
# The server keeps its data in the folder of the game's saved data (GAME_DATA_DIR, default
# ~/.local/share/game-standin), so a registration and the tournaments outlive a run.
set -euo pipefail
cd "$(dirname "$0")"

host_dll=examples/Host/bin/Debug/net10.0/Host.dll
server_dll=stubs/TournamentServer/bin/Debug/net10.0/TournamentServer.dll

# Build when an output is missing or older than a source file.
stale() {
    [ -f "$1" ] || return 0
    [ -n "$(find src stubs examples \( -name '*.cs' -o -name '*.csproj' -o -name '*.json' \) \
        -not -path '*/bin/*' -not -path '*/obj/*' -newer "$1" -print -quit)" ]
}
build() {
    if stale "$2"; then
        echo "building $1 ..." >&2
        dotnet build "$1" -v q -nologo -clp:ErrorsOnly >&2
    fi
}
build examples/Host/Host.csproj "$host_dll"
build stubs/TournamentServer/TournamentServer.csproj "$server_dll"

# The server picks a free port (0) and writes its settings (KEY=value lines) to a file.
work=$(mktemp -d)
server_pid=
cleanup() {
    if [ -n "$server_pid" ]; then kill "$server_pid" 2>/dev/null || true; wait "$server_pid" 2>/dev/null || true; fi
    rm -rf "$work"
}
trap cleanup EXIT
trap 'exit 130' INT TERM

data=${GAME_DATA_DIR:-$HOME/.local/share/game-standin}
mkdir -p "$data"
dotnet "$server_dll" 0 "${REQUIRED_VERSION:-1.0.0}" --env-file "$work/server.env" --state-file "$data/tournament-state.json" \
    </dev/null >"$work/server.log" 2>&1 &
server_pid=$!
for _ in $(seq 1 200); do
    [ -f "$work/server.env" ] && break
    kill -0 "$server_pid" 2>/dev/null || { cat "$work/server.log" >&2; echo "the tournament server did not start" >&2; exit 1; }
    sleep 0.05
done
[ -f "$work/server.env" ] || { echo "the tournament server did not answer in time" >&2; exit 1; }
while IFS='=' read -r name value; do
    case "$name" in
        AT_SERVER_URL|AT_ADMIN_SERVER_URL|AT_SERVER_PUBLIC_KEY|VERSION_CHECK_URL) export "$name=$value" ;;
    esac
done <"$work/server.env"
echo "tournament server: ${AT_SERVER_URL%/v1}" >&2

dotnet "$host_dll" "${1:-SplashScene}"
