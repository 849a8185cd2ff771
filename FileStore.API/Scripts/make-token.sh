#!/usr/bin/env bash
# Makes a bearer token for a try of FileStore.API on this machine: HS256, signed with Jwt:Key and
# issued by Jwt:Issuer of appsettings.json (VelraNo's Setting:SecretKey and ApplicationName), carrying
# the center claims VelraNo writes; CenterId is the center's unique id, a Guid.
# Usage: bash FileStore.API/Scripts/make-token.sh [CenterId] [ClinicId] [OfficeId] [minutes]
set -euo pipefail
settings="$(dirname "$0")/../appsettings.json"
setting() { sed -n "s/.*\"$1\": *\"\([^\"]*\)\".*/\1/p" "$settings" | head -1; }
key="${JWT_KEY:-$(setting Key)}"
issuer="${JWT_ISSUER:-$(setting Issuer)}"
center="${1:-00000000-0000-0000-0000-000000000001}" clinic="${2:-1}" office="${3:-}" minutes="${4:-60}"
b64url() { openssl base64 -A | tr '+/' '-_' | tr -d '='; }
header=$(printf '{"alg":"HS256","typ":"JWT"}' | b64url)
payload=$(printf '{"iss":"%s","CenterId":"%s","ClinicId":"%s","OfficeId":"%s","exp":%d}' \
  "$issuer" "$center" "$clinic" "$office" $(( $(date +%s) + minutes * 60 )) | b64url)
signature=$(printf '%s.%s' "$header" "$payload" | openssl dgst -sha256 -hmac "$key" -binary | b64url)
echo "$header.$payload.$signature"
