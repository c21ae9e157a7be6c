#!/usr/bin/env bash
# Starts the recording beep service under mono-service, with the SQL and relay stand-ins.
# Stop it with: kill $(cat run/recordingbeep.lock)
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
bash "$root/stubs/SqlServer/start.sh"
bash "$root/stubs/Relay/start.sh"
dotnet build -v q -nologo "$root/BargeIn.Service/BargeIn.Service.csproj" > "$root/run/recordingbeep-build.log"
cd "$root/BargeIn.Service/bin/Debug/net48"
MONO_IOMAP=all mono-service -l:"$root/run/recordingbeep.lock" BargeIn.Service.exe
echo "Started; log: BargeIn.Service/bin/Debug/net48/logs/"
