#region NameSpaces

using System;

#endregion NameSpaces

namespace zenraLix.PaymentProcessing
{
    /// <summary>
    /// Creates the gateway of the token provider named in the database.
    /// </summary>
    public static class PaymentGatewayManager
    {
        /// <summary>
        /// Returns the gateway of the named provider, set up with the merchant account's
        /// credentials. A provider's gateway is the class &lt;provider&gt;.Processor.&lt;provider&gt;Gateway
        /// in the assembly named after the provider (for "Cybersource": Cybersource.Processor.CybersourceGateway
        /// in Cybersource.dll), loaded by name, with a constructor taking the GatewayConfiguration.
        /// </summary>
        public static IPaymentGateway GetPaymentGateway(string providerName, GatewayConfiguration config)
        {
            Type gatewayType = Type.GetType(string.Format("{0}.Processor.{0}Gateway, {0}", providerName), true);
            return (IPaymentGateway)Activator.CreateInstance(gatewayType, config);
        }
    }
}
