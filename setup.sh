#!/bin/bash
# Installs and starts MariaDB and Firebird on this machine, then makes the empty databases and the
# logins that src/App.config names: the projects table of src/projects.sql, and the two Firebird
# databases of the stand-in schema in stubs/. Run as root; run again, it makes them empty anew.
set -e
cd "$(dirname "$0")"
setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" src/App.config; }

missing=""
for p in mariadb-server firebird3.0-server mono-complete; do
    dpkg -s "$p" 2>/dev/null | grep -q '^Status: install ok installed' || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
/etc/init.d/mariadb start
/etc/init.d/firebird3.0 start

db=$(setting MySQL_database); login=$(setting MySQL_login); password=$(setting MySQL_password)
mysql -e "DROP DATABASE IF EXISTS $db; CREATE DATABASE $db CHARACTER SET utf8mb4;
    CREATE OR REPLACE USER '$login'@'localhost' IDENTIFIED BY '$password';
    GRANT ALL ON $db.* TO '$login'@'localhost';"
mysql "$db" < src/projects.sql

. /etc/firebird/3.0/SYSDBA.password
fblogin=$(setting FB_login); fbpassword=$(setting FB_password)
gsec -user "$ISC_USER" -password "$ISC_PASSWORD" -modify "$fblogin" -pw "$fbpassword" 2>/dev/null ||
    gsec -user "$ISC_USER" -password "$ISC_PASSWORD" -add "$fblogin" -pw "$fbpassword"
# Each database is made in embedded mode, owned by that login, then handed to the server's user.
for name in INFINITYUSERS INFDATA; do
    file=$(setting FB_database_$name); file=${file#*:}
    rm -f "$file"
    { echo "CREATE DATABASE '$file' USER '$fblogin' DEFAULT CHARACTER SET UTF8;"
      cat stubs/$name.sql; } | isql-fb -q
    chown firebird:firebird "$file"
done
