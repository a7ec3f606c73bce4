#!/bin/sh
# Stand-in for a Windows machine with IIS 10 and .NET Framework 4.8 (IIS and Windows can't run
# here): Mono's registry files for HKLM and IIS's applicationHost.config with no sites.
# Usage: iis-machine.sh DIR, then run the IIS tasks with MONO_REGISTRY_PATH=DIR/registry.
# Run again on the same DIR, it empties the sites again.
set -e
mkdir -p "$1"
dir=$(cd "$1" && pwd)
software="$dir/registry/LocalMachine/software/microsoft"
mkdir -p "$software/inetstp" "$software/net framework setup/ndp/v4/full" "$dir/inetsrv/config"
cat > "$software/inetstp/values.xml" <<XML
<values>
<value name="MajorVersion" type="int">10</value>
<value name="MinorVersion" type="int">0</value>
<value name="InstallPath" type="string">$dir/inetsrv</value>
</values>
XML
cat > "$software/net framework setup/ndp/v4/full/values.xml" <<XML
<values>
<value name="Install" type="int">1</value>
<value name="Version" type="string">4.8.04084</value>
</values>
XML
cat > "$dir/inetsrv/config/applicationHost.config" <<XML
<?xml version="1.0" encoding="UTF-8"?>
<configuration>
  <system.applicationHost>
    <sites />
  </system.applicationHost>
</configuration>
XML
