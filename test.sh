#!/bin/bash
# Installs what this machine lacks (Debian packages), builds every part and runs all tests under mono.
set -e
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth gcc make libx11-dev xdotool cups printer-driver-cups-pdf; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
# The printer of the print tests: CUPS with cups-pdf (a PDF of each job in ~/PDF), the default.
lpstat -r 2>/dev/null | grep -q "is running" || cupsd
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
lpstat -v PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
dotnet build Welretix.sln -nologo -v q
make -s --no-print-directory -C stubs/native
export LD_LIBRARY_PATH="$PWD/stubs/native/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
export MONO_IOMAP=all
timeout 2400 xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/net48/Welretix.Tests.dll -noshadow -parallel none -verbose
