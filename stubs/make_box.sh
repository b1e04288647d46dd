#!/usr/bin/env bash
# Stand-in for plugging in a new reading box: makes BOXES/<letter>/ with its serial, an empty
# cdrom/ and hidden/pelrazo.db from box.sql. BOXES is $CALSAZA_BOXES, else ./boxes.
# Usage: make_box.sh <drive letter> <serial> [capacity in MB]
set -euo pipefail
letter=$1
serial=$2
box="${CALSAZA_BOXES:-./boxes}/$letter"
rm -rf "$box"
mkdir -p "$box/hidden" "$box/cdrom"
sqlite3 "$box/hidden/pelrazo.db" < "$(dirname "$0")/box.sql"
if [ $# -gt 2 ]; then echo "$3" > "$box/capacity"; fi
# Written last: the box counts as plugged once it has a serial.
echo "$serial" > "$box/serial"
