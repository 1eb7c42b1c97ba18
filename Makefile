# SoapEncryption のビルド、テスト、サンプル実行 (build, tests and the example)
NUGET_PACKAGES ?= $(HOME)/.nuget/packages
XUNIT = $(NUGET_PACKAGES)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
KMENC = stubs/KMENC/libKMENC.so

test: $(KMENC)
	dotnet build tests/SoapEncryption.Tests.csproj -nologo -v q
	mono $(XUNIT) tests/bin/Debug/net48/SoapEncryption.Tests.dll -noshadow

example: $(KMENC)
	dotnet build example/Example.csproj -nologo -v q
	mono example/bin/Debug/net48/Example.exe $(ARGS)

$(KMENC): stubs/KMENC/kmenc.c
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lcrypto

.PHONY: test example
