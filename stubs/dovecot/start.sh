#!/bin/sh
# Starts the test Dovecot for MacMBoxExport: IMAP on 127.0.0.1:1143 (STARTTLS or plain login),
# with dovecot.conf and the passwd-file "users" beside this script. Installs nothing: run
# `apt-get install -y dovecot-imapd` first. Runtime folder (config, certificate, log, mail):
# $MBX_DOVECOT_DIR, else /tmp/mbx-dovecot. Does nothing when that Dovecot already runs.
set -e
here=$(cd "$(dirname "$0")" && pwd)
run=${MBX_DOVECOT_DIR:-/tmp/mbx-dovecot}
conf=$run/dovecot.conf
if [ -f "$run/run/master.pid" ] && kill -0 "$(cat "$run/run/master.pid")" 2>/dev/null; then
  echo "dovecot already runs (127.0.0.1:1143); stop it: dovecot -c $conf stop"; exit 0
fi
if [ "$(id -u)" = 0 ]; then internal=dovecot; igroup=dovecot; login=dovenull; mu=nobody; mg=nogroup
else internal=$(id -un); igroup=$(id -gn); login=$internal; mu=$internal; mg=$igroup; fi
mkdir -p "$run/run" "$run/state" "$run/mail"
chown "$mu:$mg" "$run/mail"
cp "$here/users" "$run/users"; chmod 644 "$run/users"
[ -f "$run/cert.pem" ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
  -keyout "$run/key.pem" -out "$run/cert.pem" 2>/dev/null
sed -e "s|@RUN@|$run|g" -e "s|@INTERNAL@|$internal|" -e "s|@INTERNALGROUP@|$igroup|" -e "s|@LOGIN@|$login|" \
  -e "s|@MAILUSER@|$mu|" -e "s|@MAILGROUP@|$mg|" "$here/dovecot.conf" > "$conf"
PATH=$PATH:/usr/sbin dovecot -c "$conf" </dev/null >/dev/null 2>&1
echo "dovecot runs: IMAP 127.0.0.1:1143, users in $here/users, mail in $run/mail"
echo "stop it: dovecot -c $conf stop"
