/*
 * Lets any subclass instance be tested as a bool, true when not null.
 */
using UnityEngine;

namespace VelteVia
{
  public class Nullable
  {
    public static implicit operator bool(Nullable o)
    {
      return !(o == null);
    }
  }
}
