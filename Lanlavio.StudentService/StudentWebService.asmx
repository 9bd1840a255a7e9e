<%@ WebService Class="Lanlavio.StudentService.StudentWebService" %>
