#!/usr/bin/env bash
# Builds the solution and runs every test under Mono with xunit's net48 console runner, which the
# test build copies beside the tests (LimbDarkeningModel reads its tables from the entry program's
# folder). Ends with a line "N passed, N failed". Needs a display: xvfb-run gives one where none is.
set -o pipefail
cd "$(dirname "$0")/.."
dotnet build KepCurve.sln -nologo -v q || exit 1
cd tests/bin/Debug/net48 || exit 1
run=(env MONO_IOMAP=all mono xunit.console.exe KepCurve.Tests.dll -noappdomain -noshadow)
if [ -z "$DISPLAY" ]; then
  run=(xvfb-run -a -s "-screen 0 1280x1024x24" "${run[@]}")
fi
out=$("${run[@]}" 2>&1)
code=$?
echo "$out"
summary=$(echo "$out" | grep -E "Total: [0-9]+" | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
if [ -z "$summary" ]; then
  echo "0 passed, 1 failed"
  exit 1
fi
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$code" -eq 0 ] && [ "$((failed + errors))" -eq 0 ]
