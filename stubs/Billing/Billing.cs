// Stand-in for the store's billing service: nothing is bought, and the listener hears nothing.
public enum Store { GOOGLE, APPLE }

public class MGPaymentListener
{
    static readonly MGPaymentListener instance = new MGPaymentListener();

    public Store store;
    public bool initialized;

    public static MGPaymentListener getInstance()
    {
        return instance;
    }

    public void Init()
    {
        initialized = true;
    }
}
