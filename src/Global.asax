<%@ Application Inherits="BookStore2.MvcApplication" Language="C#" %>
