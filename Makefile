SHELL = /bin/bash

bin/Personal.dll: src/*.cs
	mkdir -p bin
	mcs -target:library -r:System.Web -r:System.Data -r:System.Configuration -out:$@ src/*.cs

bin/Tests.dll: bin/Personal.dll tests/*.cs
	mcs -target:library -pkg:nunit -r:bin/Personal.dll -out:$@ tests/*.cs

test: bin/Tests.dll
	cp Web.config bin/Tests.dll.config
	python3 stubs/sqlserver.py 1433 App_Data/schema.sql tests/rows.sql & server=$$!; \
	until (: </dev/tcp/127.0.0.1/1433) 2>/dev/null; do kill -0 $$server || exit 1; sleep 0.1; done; \
	nunit-console -nologo -noresult bin/Tests.dll; status=$$?; kill $$server; exit $$status

.PHONY: test
