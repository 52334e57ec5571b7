#!/bin/bash
# Stand-in for the tool changer, a device on a USB serial port at 9600 baud; the device is not rebuilt.
# A pseudo-terminal pair stands in for the cable: the program's end is linked as $PORT
# (/dev/ttyUSB9 unless set; Mono lists /dev/ttyUSB* among the ports), the device's end as $DEVICE.
# Alone, this is the device end: every byte the program sends shows here as od -c shows it, and each
# line typed is sent to the program. With "pair" it only holds the pair open, for the tests, which
# read and write $DEVICE themselves.
# First it builds modemlines.so beside it, which the program needs in LD_PRELOAD (see modemlines.c).
PORT=${PORT:-/dev/ttyUSB9}
DEVICE=${DEVICE:-/tmp/toolchanger}
cd "$(dirname "$0")" && gcc -shared -fPIC -o modemlines.so modemlines.c -ldl || exit 1
rm -f "$DEVICE"
socat pty,raw,echo=0,ignoreeof,link="$PORT" pty,raw,echo=0,ignoreeof,link="$DEVICE" &
trap 'kill $!' EXIT
while [ ! -e "$DEVICE" ]; do sleep 0.1; done
[ "$1" = pair ] && wait
echo "Tool changer on $PORT; device end $DEVICE: what the program sends shows below, a typed line goes back."
socat - "$DEVICE",raw,echo=0 | od -An -c -v -w1
