#!/bin/bash
# Sets the machine up (setup.sh: Debian packages, the printer), builds every part and runs all tests under mono.
set -e
cd "$(dirname "$0")"
./setup.sh
dotnet build Welretix.sln -nologo -v q
make -s --no-print-directory -C stubs/native
export LD_LIBRARY_PATH="$PWD/stubs/native/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
export MONO_IOMAP=all
timeout 2400 xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/Welretix.Tests.dll -noshadow -parallel none -verbose
