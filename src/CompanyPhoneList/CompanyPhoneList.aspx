<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyPhoneList.aspx.cs" Inherits="CompanyPhoneList.CompanyPhoneList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Company phone list</title>
</head>
<body>
    <h1>Company phone list</h1>
    <button type="button" onclick="openPopup('')">Add</button>
    <table>
        <thead><tr><th>Name</th><th>Surname</th><th>Office No</th><th>Phone No</th><th></th><th></th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <div id="popup" style="display:none; position:fixed; top:10%; left:20%; width:60%; background:#fff; border:1px solid #888; padding:8px">
        <button type="button" onclick="closePopup()">Close</button>
        <iframe id="popupFrame" style="width:100%; height:220px; border:0"></iframe>
    </div>
    <script type="text/javascript">
        var phoneList = <%= dataInJsArrayFormat %>;
        var rows = document.getElementById('rows');
        var fields = ['name', 'surname', 'officeNo', 'phoneNo'];

        function fillRow(tr, item) {
            for (var i = 0; i < fields.length; i++) tr.cells[i].textContent = item[fields[i]];
        }

        function addButton(tr, text, onclick) {
            var button = tr.insertCell(-1).appendChild(document.createElement('button'));
            button.type = 'button';
            button.textContent = text;
            button.onclick = onclick;
        }

        function addRow(item) {
            var tr = rows.insertRow(-1);
            tr.id = 'row' + item.id;
            for (var i = 0; i < fields.length; i++) tr.insertCell(-1);
            fillRow(tr, item);
            addButton(tr, 'Edit', function () { openPopup('?id=' + item.id); });
            addButton(tr, 'Delete', function () { deleteRecord(item.id); });
        }

        function openPopup(query) {
            document.getElementById('popupFrame').src = 'services/CompanyPhoneList_Edit.aspx' + query;
            document.getElementById('popup').style.display = 'block';
        }

        function closePopup() {
            document.getElementById('popup').style.display = 'none';
            document.getElementById('popupFrame').src = 'about:blank';
        }

        // Called by the Edit page in the popup once it has saved or failed.
        function newRecordSaved(item) {
            addRow(item);
            closePopup();
        }

        function editedRecordSaved(item) {
            fillRow(document.getElementById('row' + item.id), item);
            closePopup();
        }

        function closePopupAndShowError(msg) {
            closePopup();
            alert(msg);
        }

        // The Delete service answers JSONP: callback ('OK:') or callback ('Error:...').
        function deleteRecord(id) {
            var script = document.createElement('script');
            var callback = 'recordDeleted' + id;
            window[callback] = function (msg) {
                delete window[callback];
                document.body.removeChild(script);
                if (msg == 'OK:') rows.removeChild(document.getElementById('row' + id));
                else alert(msg);
            };
            script.src = 'services/CompanyPhoneList_Delete.aspx?id=' + id + '&callback=' + callback;
            document.body.appendChild(script);
        }

        phoneList.items.forEach(addRow);
    </script>
</body>
</html>
