<%@ Application Language="C#" Inherits="_3CXAgentGreetingWeb.Global" %>
