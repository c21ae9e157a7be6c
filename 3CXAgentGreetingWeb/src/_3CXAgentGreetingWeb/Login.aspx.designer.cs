namespace _3CXAgentGreetingWeb
{
    public partial class Login
    {
        protected global::LanvoLix.LoginDialog LoginDialog;
    }
}
