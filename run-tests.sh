#!/usr/bin/env bash
# Builds the suite into out/ and runs its tests under Mono, with Xvfb and MariaDB up.
#   bash run-tests.sh            install what is missing, build, start services, run the tests
#   bash run-tests.sh services   only start Xvfb, MariaDB (database avm600system loaded from db/) and sshd
set -u
cd "$(dirname "$0")"
ROOT=$(pwd)
DB_PASSWORD=YOUR_DB_PASSWORD
SSH_PORT=2222
export MONO_IOMAP=all

install_missing() {
  local need=()
  command -v mono >/dev/null || need+=(mono-complete)
  command -v Xvfb >/dev/null || need+=(xvfb)
  command -v mariadbd >/dev/null || need+=(mariadb-server)
  command -v xwininfo >/dev/null || need+=(x11-utils)
  command -v socat >/dev/null || need+=(socat)
  compgen -G '/usr/lib/*/libXtst.so.6' >/dev/null || need+=(libxtst6)
  compgen -G '/usr/lib/*/odbc/libmaodbc.so' >/dev/null || need+=(unixodbc odbc-mariadb)
  command -v plink >/dev/null || need+=(putty-tools)
  [ -x /usr/sbin/sshd ] || need+=(openssh-server)
  [ -f /usr/share/fonts/truetype/arphic/uming.ttc ] || need+=(fonts-arphic-uming)
  if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null || exit 1
  fi
  # The panels' designer font PMingLiU is AR PL UMing here, a face made to its metrics.
  [ -f /etc/fonts/conf.d/65-pmingliu.conf ] || printf '<?xml version="1.0"?>\n<!DOCTYPE fontconfig SYSTEM "fonts.dtd">\n<fontconfig><alias binding="same"><family>PMingLiU</family><prefer><family>AR PL UMing TW</family></prefer></alias></fontconfig>\n' > /etc/fonts/conf.d/65-pmingliu.conf
}

start_xvfb() {
  if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:99
    xdpyinfo -display :99 >/dev/null 2>&1 || { Xvfb :99 -screen 0 1920x1080x24 >/dev/null 2>&1 & sleep 1; }
  fi
}

start_mariadb() {
  local data=/tmp/avm600-mariadb cnf=/tmp/avm600-mariadb.cnf
  if ! mariadb-admin -h127.0.0.1 -uroot -p"$DB_PASSWORD" ping >/dev/null 2>&1; then
    printf '[mysqld]\ndatadir=%s\nsocket=%s.sock\nport=3306\nbind-address=127.0.0.1\nlower_case_table_names=1\nmyisam_recover_options=OFF\nuser=root\n' "$data" "$data" > "$cnf"
    [ -d "$data/mysql" ] || mariadb-install-db --defaults-file="$cnf" >/dev/null 2>&1
    mariadbd --defaults-file="$cnf" >/tmp/avm600-mariadb.log 2>&1 &
    for _ in $(seq 60); do mariadb-admin --socket="$data.sock" -uroot ping >/dev/null 2>&1 && break; sleep 1; done
    mariadb --socket="$data.sock" -uroot -e "ALTER USER root@localhost IDENTIFIED BY '$DB_PASSWORD'; CREATE USER IF NOT EXISTS root@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD'; GRANT ALL ON *.* TO root@'127.0.0.1' WITH GRANT OPTION;" 2>/dev/null
  fi
  if [ -f db/avm600system.sql ]; then
    mariadb -h127.0.0.1 -uroot -p"$DB_PASSWORD" -e "DROP DATABASE IF EXISTS avm600system_backup; DROP DATABASE IF EXISTS avm600system; CREATE DATABASE avm600system;" &&
      mariadb -h127.0.0.1 -uroot -p"$DB_PASSWORD" avm600system < db/avm600system.sql || exit 1
  fi
}

# The SSH server 013's tunnels log in to (plink as MELBETRA with the password Forwarder holds), on 127.0.0.1:$SSH_PORT;
# plink is made to know its host key once.
start_sshd() {
  id MELBETRA >/dev/null 2>&1 || { useradd -m MELBETRA && echo MELBETRA:SSH_PASSWORD_PLACEHOLDER | chpasswd; } || exit 1
  if ! (exec 3<>/dev/tcp/127.0.0.1/$SSH_PORT) 2>/dev/null; then
    mkdir -p /run/sshd
    /usr/sbin/sshd -p "$SSH_PORT" -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes -o PidFile=/tmp/avm600-sshd.pid || exit 1
  fi
  echo y | plink -ssh -P "$SSH_PORT" -pw SSH_PASSWORD_PLACEHOLDER MELBETRA@127.0.0.1 exit >/dev/null 2>&1
}

install_missing
start_xvfb
start_mariadb
start_sshd
[ "${1:-}" = services ] && exit 0

dotnet build AVM600Suite.slnx -nologo -v q -clp:ErrorsOnly || { echo "build failed"; exit 1; }
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly || { echo "test build failed"; exit 1; }

mono tests/bin/runner/xunit.console.exe tests/bin/Tests.dll -noshadow -parallel none -xml /tmp/avm600-tests.xml | tee /tmp/avm600-tests.log
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse('/tmp/avm600-tests.xml').getroot().find('assembly')
    total, failed, skipped = int(a.get('total')), int(a.get('failed')) + int(a.get('errors', 0)), int(a.get('skipped'))
except Exception:
    total, failed, skipped = 1, 1, 0
print(f"{total - failed - skipped} passed, {failed} failed" + (f", {skipped} skipped" if skipped else ""))
sys.exit(1 if failed or total == 0 else 0)
PY
