/// <summary>
/// Plain holder pairing an integer value with a length, as public fields with no checks.
/// </summary>
class BitString
{
  public int len;
  public int val;
}
