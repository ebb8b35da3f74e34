#!/usr/bin/env bash
# Builds the add-in and its stand-ins, and runs them the way Revit would.
#   ./run.sh test     build everything, run all tests (xunit under Mono and Xvfb)
#   ./run.sh start    build, lay out out/Revit and out/Common/x64, start the Revit host stand-in;
#                     type the host's commands on stdin (see README)
#   ./run.sh worker   build, start the browser worker standalone in its own window
#   ./run.sh example  build, lay out as for start, run the example (example/Example.cs) from out/Revit
set -euo pipefail
cd "$(dirname "$0")"
cfg=Debug
build() { dotnet build RentadexBelriTia.sln -c $cfg -nologo -v q -clp:NoSummary; }

layout() {
  rm -rf out && mkdir -p out/Revit out/Common/x64
  cp stubs/RevitHost/bin/$cfg/net48/* out/Revit/
  cp RevitPluginLoaderNet/bin/$cfg/net48/RevitPluginLoaderNet.dll RevitPluginLoaderNet/RentadexBelriTia.addin out/Revit/
  cp -r ifrevitshared/bin/$cfg/net48/* out/Common/x64/
  cp ifrevitworker/bin/$cfg/net48/ifrevitworker.exe* out/Common/x64/
  rm -f out/Common/x64/RevitAPI.dll
  # Mono reads a Windows path such as ..\Common\x64 as one file name: these links make the
  # add-in's own relative paths resolve unchanged.
  ln -s ../Common/x64 'out/Revit/..\Common\x64'
  ln -s ifrevitworker.exe 'out/Common/x64/..\Common\x64\ifrevitworker.exe'
}

case "${1:-test}" in
  test)
    build
    rc=0
    xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
      tests/bin/$cfg/net48/RentadexBelriTia.Tests.dll -parallel none -noshadow -xml tests/bin/results.xml || rc=$?
    # The plain closing line: "N passed, N failed, N skipped".
    sed -n 's/.*<assembly .* passed="\([0-9]*\)" failed="\([0-9]*\)" skipped="\([0-9]*\)".*/\1 passed, \2 failed, \3 skipped/p' tests/bin/results.xml
    exit $rc ;;
  start)
    build && layout
    cd out/Revit && exec xvfb-run -a mono RevitHost.exe RentadexBelriTia.addin ;;
  worker)
    build && layout
    cd out/Common/x64 && exec xvfb-run -a mono ifrevitworker.exe ;;
  example)
    build && layout
    cp example/bin/$cfg/net48/Example.exe out/Revit/
    cd out/Revit && exec xvfb-run -a mono Example.exe ;;
  *) echo "usage: $0 test|start|worker|example" >&2; exit 2 ;;
esac
