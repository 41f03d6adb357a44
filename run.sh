#!/bin/bash
# RaldeFen CRM: builds the library and runs its tests (bash run.sh test) or its example
# (bash run.sh example [account name]) against stubs/SqlServer, the stand-in for Microsoft SQL Server
# over PostgreSQL. Installs mono and PostgreSQL where missing, starts PostgreSQL and the stand-in
# (loaded with sql/crm.sql, on 127.0.0.1,1433), and stops what it started when done.
set -e
cd "$(dirname "$0")"
what=${1:-test}
shift || true

if ! command -v mono >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
	apt-get update
	command -v mono >/dev/null || DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
	command -v pg_ctlcluster >/dev/null || DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi

# PostgreSQL, with the role and database of the stand-in
if [ -z "$(pg_lsclusters -h)" ]; then
	pg_createcluster "$(ls /usr/lib/postgresql | sort -n | tail -1)" main
fi
read -r pgver pgname pgport pgrest <<< "$(pg_lsclusters -h | head -1)"
standin=
pgstarted=
cleanup() {
	[ -z "$standin" ] || kill $standin 2>/dev/null || true
	[ -z "$pgstarted" ] || pg_ctlcluster "$pgver" "$pgname" stop
}
trap cleanup EXIT
if ! pg_ctlcluster "$pgver" "$pgname" status >/dev/null 2>&1; then
	pg_ctlcluster "$pgver" "$pgname" start
	pgstarted=1
fi
psql_su() { su postgres -c "psql -p $pgport -tAc \"$1\""; }
[ "$(psql_su "select 1 from pg_roles where rolname='crm'")" = 1 ] || psql_su "create role crm login password 'crm'"
[ "$(psql_su "select 1 from pg_database where datname='crm'")" = 1 ] || psql_su "create database crm owner crm"

# builds
dotnet build -nologo -v q -clp:ErrorsOnly stubs/SqlServer/SqlServer.csproj -c Release
if [ "$what" = example ]; then
	dotnet build -nologo -v q -clp:ErrorsOnly example/RaldeFen.CRM.Example.csproj
else
	dotnet build -nologo -v q -clp:ErrorsOnly tests/RaldeFen.CRM.Tests.csproj
fi

# the stand-in, until this script ends
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll sql/crm.sql 1433 \
	"Host=127.0.0.1;Port=$pgport;Username=crm;Password=crm;Database=crm" > stubs/SqlServer/standin.log 2>&1 &
standin=$!
for i in $(seq 60); do
	grep -q listening stubs/SqlServer/standin.log && break
	kill -0 $standin 2>/dev/null || { cat stubs/SqlServer/standin.log; exit 1; }
	sleep 1
done

if [ "$what" = example ]; then
	mono example/bin/Debug/net48/RaldeFen.CRM.Example.exe "$@"
else
	runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
	set +e
	mono "$runner" tests/bin/Debug/net48/RaldeFen.CRM.Tests.dll "$@" | tee tests/bin/xunit.out
	status=${PIPESTATUS[0]}
	set -e
	# the closing line: N passed, N failed
	sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' tests/bin/xunit.out |
		{ read -r total errors failed skipped; echo "tests: $((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"; }
	exit $status
fi
