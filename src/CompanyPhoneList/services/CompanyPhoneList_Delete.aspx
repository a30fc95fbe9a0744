<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyPhoneList_Delete.aspx.cs" Inherits="CompanyPhoneList.services.CompanyPhoneList_Delete" %>
