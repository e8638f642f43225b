#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono (xunit.runner.console, net472 runner).
# Ends with a plain line "N passed, N failed"; exits non-zero when the build or a test fails.
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# Mono's file dialogs open in the desktop folder and refuse a missing one.
mkdir -p "$HOME/Desktop"
dotnet build Security.sln -c Release -nologo -v:q -clp:NoSummary || exit 1
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
log=$(mktemp)
xvfb-run -a mono "$runner" tests/Security.Tests/bin/Release/Security.Tests.dll -noappdomain -parallel none 2>&1 | tee "$log"
total=$(grep -oE 'Total: [0-9]+' "$log" | tail -1 | grep -oE '[0-9]+')
failed=$(grep -oE 'Failed: [0-9]+' "$log" | tail -1 | grep -oE '[0-9]+')
errors=$(grep -oE 'Errors: [0-9]+' "$log" | tail -1 | grep -oE '[0-9]+')
skipped=$(grep -oE 'Skipped: [0-9]+' "$log" | tail -1 | grep -oE '[0-9]+')
rm -f "$log"
[ -n "$total" ] || { echo "0 passed, 1 failed"; exit 1; }
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ]
