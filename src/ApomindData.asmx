<%@ WebService Language="C#" Class="WebService.ApomindData" %>
