#!/bin/bash
# Starts WelreTix on the current display: ./start.sh [drawing.pdf]
# Sets the machine up first (setup.sh, as root: the Debian packages it lacks, the printer), then builds
# the program when it has not been built yet or its sources are newer than the build, and the native
# stand-ins (stubs/native) when their Makefile is there. Runs it with mono.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
"$here/setup.sh"
exe="$here/001_Welretix/bin/Debug/net48/Welretix.exe"

newer=""
if [ -f "$exe" ]; then
  newer="$(find "$here/001_Welretix" "$here/002_WelretixElementData" "$here/003_WelretixUI" "$here/stubs" \
    \( -name bin -o -name obj -o -name lib \) -prune -o -type f -newer "$exe" -print -quit)"
fi
if [ ! -f "$exe" ] || [ -n "$newer" ]; then
  dotnet build "$here/001_Welretix/Welretix.csproj" -nologo -v q
  touch "$exe"   # an up-to-date build leaves it as it was
fi
if [ -f "$here/stubs/native/Makefile" ] && command -v make >/dev/null; then
  make -s -C "$here/stubs/native" >/dev/null
fi

export MONO_IOMAP=all
if [ -d "$here/stubs/native/lib" ]; then
  export LD_LIBRARY_PATH="$here/stubs/native/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
fi
exec mono "$exe" "$@"
