<%@ Page Language="C#" EnableSessionState="false" Inherits="Autodesk.Productstream.Compass.Webserver.UI.Dialog.QuestionDialog" %>
