#!/usr/bin/env bash
# Builds the launcher and the stand-ins into bin/app, then runs the launcher under mono in a fresh
# folder for each case and reads what the stand-ins wrote.
set -u
cd "$(dirname "$0")/.."
dotnet build AppUpdater.csproj -c Release -o bin/app -v q -nologo || exit 1
mcs -out:bin/app/AlsaTra.exe stubs/Stub.cs && cp bin/app/AlsaTra.exe bin/app/ZenrarenUpdater.exe || exit 1
pass=0 fail=0
xp=velnera.base.NetDimension.NanUI.XP.dll lib=velnera.base.NetDimension.NanUI.dll

# A fresh folder in $dir holding the launcher and the named stand-ins.
setup() { dir=$(mktemp -d); cp bin/app/AppUpdater.exe "$dir"; for p in "$@"; do cp "bin/app/$p.exe" "$dir"; done; }
# The arguments a stand-in got, one a line, or "none" when it has not run within 3 s.
got() { for _ in $(seq 15); do [ -e "$dir/$1.exe.args" ] && { cat "$dir/$1.exe.args"; return; }; sleep 0.2; done; echo none; }
check() {
  if [ "$2" = "$3" ]; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL $1: expected [$3], got [$2]"; fi
}
# Runs the launcher in $dir with the given arguments.
start() { (cd "$dir" && mono AppUpdater.exe "$@"); }
run() { setup "${@:2}"; start $1; rc=$?; }

run "" AlsaTra ZenrarenUpdater
check "no argument starts both" "$rc|$(got ZenrarenUpdater)|$(got AlsaTra)" "0||"

run "tcp:Com3" AlsaTra
check "an argument with COM is passed on" "$(got AlsaTra)" "tcp:Com3"
run "5" AlsaTra
check "any other argument passes nothing" "$(got AlsaTra)" ""

run "i" AlsaTra ZenrarenUpdater
check "I starts nothing" "$rc|$(got ZenrarenUpdater)|$(got AlsaTra)" "0|none|none"

setup AlsaTra; echo xp > "$dir/$xp"; echo old > "$dir/$lib"; start
check "the XP library replaces the other" "$(got AlsaTra)|$(cat "$dir/$lib")|$(ls "$dir" | grep -c XP)" "|xp|0"
setup AlsaTra; echo old > "$dir/$lib"; start
check "with no XP file the library stays" "$(got AlsaTra)|$(cat "$dir/$lib")" "|old"

run "" AlsaTra
check "no updater, the main program starts" "$(got ZenrarenUpdater)|$(got AlsaTra)" "none|"
setup; out=$(start 2>&1)
check "with neither program it exits quietly" "$?|$out" "0|"

setup AlsaTra; echo xp > "$dir/$xp"; mkdir "$dir/$lib"
(cd "$dir" && xvfb-run -a timeout 15 mono AppUpdater.exe)
check "a failure waits on the error box" "$?|$(got AlsaTra)" "124|none"

echo "$pass passed, $fail failed"
[ "$fail" = 0 ]
