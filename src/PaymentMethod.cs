/// <summary>
/// Store through which a purchase is paid; IPaymentSystem.GetPaymentMethodId reports its int
/// value.
/// </summary>
public enum PaymentMethod
{
    GStore,
    FBStore
}
