<%@ WebService Language="C#" Class="WebService.ZenritixData" %>
