<%@ Application Codebehind="Global.asax.cs" Inherits="WelnoMex.MvcApplication" Language="C#" %>
