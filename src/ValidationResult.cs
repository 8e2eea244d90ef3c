/// <summary>
/// The game server's answer to a purchase validation (track.deposit): a real payment, a test
/// (sandbox) payment, a refused receipt, or no answer (the request failed and is retried).
/// </summary>
public enum ValidationResult
{
    Success,
    SuccessTest,
    Failed,
    Error
}
