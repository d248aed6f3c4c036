<%@ Page Language="C#" Inherits="PribeRo.SharePoint.RSViewer" %>
<%@ Register TagPrefix="RSWP" Namespace="Microsoft.ReportingServices.SharePoint.UI.WebParts" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server"><asp:Literal ID="LiteralPageTitle" runat="server" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server"><asp:Label ID="LabelPageTitleInTitleArea" runat="server" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server"><RSWP:ReportViewerWebPart ID="m_sqlRsWebPart" runat="server" /></asp:Content>
