#!/bin/bash
# Installs what is missing and builds (setup.sh), then runs the tests under Mono (inside Xvfb,
# since the tests create Windows Forms controls; with the serial-line shim for the tests that
# open a port). Closes with the line "N passed, N failed".
cd "$(dirname "$0")"
./setup.sh || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
MONO_IOMAP=all LD_PRELOAD="$PWD/bin/ptyshim.so" xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/Tests.dll 2>&1 | tee "$out"
line=$(grep -E "Tests +Total:" "$out" | tail -1)
rm -f "$out"
[ -n "$line" ] || { echo "0 passed, 1 failed"; exit 1; }
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$failed" = 0 ] && [ "$errors" = 0 ]
