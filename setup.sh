#!/bin/bash
# Sets this machine up for test.sh and start.sh (run as root): installs the Debian packages it lacks and
# the printer, CUPS with cups-pdf (a PDF of each job in ~/PDF), started when not running, the default.
set -e
need=""
for p in mono-complete xvfb xauth gcc make libx11-dev xdotool cups printer-driver-cups-pdf; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
lpstat -r 2>/dev/null | grep -q "is running" || cupsd
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
lpstat -v PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
