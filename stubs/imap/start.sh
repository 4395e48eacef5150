#!/usr/bin/env bash
# Starts the IMAP server that stands in for Yahoo's here: Debian's Dovecot (installed when missing),
# run as root with dovecot.conf, on 127.0.0.1:${IMAP_PORT:-10143}, password ${IMAP_PASSWORD:-secret}.
# The program reaches it with YAHOO_HOST=localhost YAHOO_PORT=${IMAP_PORT:-10143}.
set -e
export PATH="$PATH:/usr/sbin"
here=$(cd "$(dirname "$0")" && pwd)
dir=${IMAP_DIR:-/tmp/mboxconverter-imap}
port=${IMAP_PORT:-10143}
if ! command -v dovecot >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq dovecot-imapd >/dev/null
fi
if [ -f "$dir/run/master.pid" ] && kill "$(cat "$dir/run/master.pid")" 2>/dev/null; then
  while [ -f "$dir/run/master.pid" ]; do sleep 0.2; done
fi
mkdir -p "$dir/run" "$dir/state" "$dir/mail" "$dir/home"
chown dovecot:dovecot "$dir/mail" "$dir/home"
sed -e "s|@DIR@|$dir|g" -e "s|@PORT@|$port|g" -e "s|@PASSWORD@|${IMAP_PASSWORD:-secret}|g" "$here/dovecot.conf" > "$dir/dovecot.conf"
# Its own output goes to a file: the daemon must not hold the caller's stdout open.
dovecot -c "$dir/dovecot.conf" </dev/null >"$dir/start.log" 2>&1 || { cat "$dir/start.log" >&2; exit 1; }
for i in $(seq 50); do
  (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && { echo "dovecot: listening on 127.0.0.1:$port"; exit 0; }
  sleep 0.2
done
echo "dovecot: did not start, see $dir/dovecot.log" >&2
exit 1
