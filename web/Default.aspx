<%@ Page Language="C#" Inherits="Autodesk.Productstream.Compass.Webserver.UI.Pages.StartPage" %>
