#!/bin/bash
# Builds and starts the student service (:8082) and the portal (:8081) under fastcgi-mono-server4
# behind nginx, with the SQL Server stand-in (:14330); "bash start.sh stop" stops them.
cd "$(dirname "$0")" && R=/tmp/lanlavio
[ -f $R/pids ] && { kill $(cat $R/pids); nginx -c $R/nginx.conf -s stop; } 2>/dev/null
rm -f $R/pids && [ "$1" = stop ] && exit
mkdir -p $R && dotnet build -v q -nologo || exit 1
setsid mono stubs/bin/Debug/net48/SqlServerStandIn.exe Lanlavio.StudentService/App_Data/Schema.sql 14330 &> $R/db.log & echo $! >> $R/pids
echo "pid $R/nginx.pid; error_log $R/nginx.log; events {} http { access_log off;" > $R/nginx.conf
for a in "8081 Lanlavio.StudentPortal" "8082 Lanlavio.StudentService"; do
  set -- $a
  setsid fastcgi-mono-server4 /applications=/:$PWD/$2 /socket=tcp:127.0.0.1:$(($1 + 1000)) &> $R/$1.log & echo $! >> $R/pids
  echo "server { listen 127.0.0.1:$1; root $PWD/$2; index Default.aspx; location / { fastcgi_pass 127.0.0.1:$(($1 + 1000));
    include /etc/nginx/fastcgi_params; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO \"\"; } }" >> $R/nginx.conf
done
echo "}" >> $R/nginx.conf && nginx -c $R/nginx.conf || exit 1
for p in 14330 9081 9082; do for i in {1..60}; do echo 2>/dev/null > /dev/tcp/127.0.0.1/$p && break; sleep 1; done; done
