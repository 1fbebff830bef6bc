using Microsoft.AspNetCore.SignalR.Client;


namespace DravaFen.Models
{
    public partial class ForeverRetryPolicy : IRetryPolicy
    {
    }
}
