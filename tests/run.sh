#!/usr/bin/env bash
# Builds ServiceInstUtil, then runs each job under Mono with the stand-ins in stubs/, as the README's start does.
cd "$(dirname "$0")/.." && dotnet build -v q -nologo >/dev/null || { echo "build failed"; exit 1; }
root=$PWD pass=0 fail=0 base=$(mktemp -d)
trap 'rm -rf "$base"' EXIT
sc='sc "failure" "W7 Caller ID Service" "reset=" "0" "actions=" "restart/0/restart/0/restart/0"'
start() { # start [SWITCH]: the built exe in a fresh folder, with the placeholder service folder beside it
   dir=$(mktemp -d -p "$base") log=$dir/W7CallerIDService/W7CallerIDService.log exe=$dir/W7CallerIDService/W7CallerIDService.exe
   cp bin/Debug/net48/ServiceInstUtil.exe "$dir" && cp -r stubs/W7CallerIDService "$dir"
   out=$(cd "$dir" && PATH=${path-$root/stubs:$PATH} MONO_IOMAP=all mono ServiceInstUtil.exe "$@" 2>&1); rc=$?
}
check() { # check NAME CONDITION
   if eval "$2"; then pass=$((pass + 1)); else fail=$((fail + 1)); printf 'FAILED: %s\n%s\n' "$1" "$out"; fi
}
start /i
check "/i installs, then sets three restarts" '[ "$(cat "$log")" = "Installing $exe" ] && [ "$out" = "Installing $exe"$'\''\n'\''"$sc" ]'
start /u
check "/u uninstalls, sc does not run" '[ "$(cat "$log")" = "Uninstalling $exe" ] && [ "$out" = "Uninstalling $exe" ]'
start /x; other=$out; [ -e "$log" ] && other+=log; start
check "another or no switch does nothing" '[ -z "$other$out" ] && [ ! -e "$log" ]'
path=/usr/bin:/bin start /i
check "a failed step ends silently" '[ $rc = 0 ] && [ "$out" = "Installing $exe" ]'
echo "$pass passed, $fail failed"
[ $fail = 0 ]
