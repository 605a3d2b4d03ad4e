<%@ Application Language="C#" Inherits="DorbeLor.Example.Global" %>
