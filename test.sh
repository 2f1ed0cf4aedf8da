#!/bin/bash
# Installs what is missing, builds every project and runs the tests under Mono (inside Xvfb,
# since the tests create Windows Forms controls). Closes with the line "N passed, N failed".
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth; do
	dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
	apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null || exit 1
fi
dotnet build ELNODOR.slnx -nologo -v q || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/Tests.dll 2>&1 | tee "$out"
line=$(grep -E "Tests +Total:" "$out" | tail -1)
rm -f "$out"
[ -n "$line" ] || { echo "0 passed, 1 failed"; exit 1; }
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$failed" = 0 ] && [ "$errors" = 0 ]
