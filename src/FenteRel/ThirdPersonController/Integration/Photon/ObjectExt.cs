/*
 * Adds a reflection-based extension that copies public instance property values from one object
 * onto another by matching property names.
 */
using System.Linq;
using System.Reflection;

namespace FenteRel.ThirdPersonController.Integration.Photon
{
    public static class ObjectExt
    {

        public static T1 CopyFrom<T1, T2>(this T1 obj, T2 otherObject)
                    where T1 : class
                    where T2 : class
        {
            PropertyInfo[] srcFields = otherObject.GetType().GetProperties(
                    BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance);

            PropertyInfo[] destFields = obj.GetType().GetProperties(
                    BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance);


            foreach (var property in srcFields)
            {
                // Matching is by name only: read-only targets are skipped, and a same-named
                // property of an incompatible type makes SetValue throw. The target is returned so
                // calls can be chained.
                var dest = destFields.FirstOrDefault(x => x.Name == property.Name);
                if (dest != null && dest.CanWrite)
                    dest.SetValue(obj, property.GetValue(otherObject, null), null);
            }

            return obj;
        }
    }
}
