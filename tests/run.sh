#!/usr/bin/env bash
# Builds the site, starts a copy of it through start.sh on free loopback ports, and checks each
# job over HTTP the way the pages use each other. Last line: "N passed, N failed".
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
xbuild /nologo /v:quiet "$root/src/CompanyPhoneList/CompanyPhoneList.csproj" || exit 1
site=$(mktemp -d)
cp -r "$root/src/CompanyPhoneList/." "$site"
rm -rf "$site/App_Data" "$site/obj"

free_port() {
    local p
    while :; do
        p=$((20000 + RANDOM % 20000))
        (exec 3<>/dev/tcp/127.0.0.1/$p) 2>/dev/null || { echo $p; return; }
    done
}
port=$(free_port)
PORT=$port FASTCGI_PORT=$(free_port) SITE=$site "$root/start.sh" >"$site.log" 2>&1 &
pid=$!
trap 'kill $pid 2>/dev/null; wait $pid; rm -rf "$site" "$site.log"' EXIT

url=http://127.0.0.1:$port
edit=$url/services/CompanyPhoneList_Edit.aspx
delete=$url/services/CompanyPhoneList_Delete.aspx
for i in $(seq 120); do
    curl -s "$delete" | grep -q 'not specified' && break
    sleep 1
done

passed=0 failed=0
check() { # check NAME TEXT PATTERN: TEXT holds the fixed string PATTERN
    if grep -qF -- "$3" <<<"$2"; then passed=$((passed + 1)); echo "ok - $1"
    else failed=$((failed + 1)); echo "FAIL - $1: no '$3' in:"; echo "$2" | head -40; fi
}
field() { grep -o "<input[^>]* id=\"$1\"[^>]*>" <<<"$2" | sed -n 's/.* value="\([^"]*\)".*/\1/p'; }
save() { # save URL SURNAME NAME [OFFICE]: the Edit page's postback with its own hidden fields
    local page
    page=$(curl -s "$1")
    curl -s "$1" --data-urlencode "__VIEWSTATE=$(field __VIEWSTATE "$page")" \
        --data-urlencode "__EVENTVALIDATION=$(field __EVENTVALIDATION "$page")" \
        --data-urlencode btSave=Save --data-urlencode "tbSurname=$2" --data-urlencode "tbName=$3" \
        --data-urlencode "tbOfficeNo=${4:-101}" --data-urlencode tbPhoneNo=555-0101
}

check "list: empty list on a new site" "$(curl -s "$url/")" "items:[]"
check "list: data file created" "$(ls "$site/App_Data")" "PhoneList.xml"

check "add: new record, backslash escaped" "$(save "$edit" "O'Hara" Ann 'B\101')" \
    '"officeNo":"B\\101","phoneNo":"555-0101","id":"1"}'
out=$(save "$edit" Smith Bob)
check "add: next id" "$out" '"id":"2"}'
check "add: calls the list page" "$out" "parent.newRecordSaved(retVal);"
check "list: saved records, quote and backslash escaped" "$(curl -s "$url/CompanyPhoneList.aspx")" \
    '{"id":"1","name":"Ann","surname":"O\'"'"'Hara","officeNo":"B\\101","phoneNo":"555-0101"},{"id":"2"'

out=$(curl -s "$edit?id=2")
check "edit: form filled" "$(field tbSurname "$out") $(field tbName "$out") $(field tbOfficeNo "$out") $(field tbPhoneNo "$out")" \
    "Smith Bob 101 555-0101"
check "edit: saved" "$(save "$edit?id=2" Jones Bill)" "parent.editedRecordSaved(retVal);"
check "edit: list shows new values" "$(curl -s "$url/")" '"name":"Bill","surname":"Jones"'
check "edit: missing record" "$(curl -s "$edit?id=99")" "Record not found, maybe already deleted!"

check "delete: deleted" "$(curl -s "$delete?id=1&callback=cb")" "cb ('OK:');"
check "delete: gone from the list" "$(curl -s "$url/")" "items:[{\"id\":\"2\""
check "delete: missing record" "$(curl -s "$delete?id=1&callback=cb")" "cb ('Error:Record to delete not found !');"
check "delete: no id" "$(curl -s "$delete?callback=cb")" "cb ('Error:Record to delete not specified!');"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
