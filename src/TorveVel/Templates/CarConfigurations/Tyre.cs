using UnityEngine;

namespace TorveVel.Templates.CarConfigurations
{
    // A rim with its tyre. The wheel's outer diameter is the rim size plus the tyre height; baking
    // fits the model to rim size, tyre height and width.
    public class Tyre : MonoBehaviour
    {
        public float rimSize = 1f;
        public float tyreHeight = 0f;
        public float width = 1f;
        public string axelMesh = "FR";
        public Texture2D tyreTexture;
        public Color rimColor = Color.white;

        private WheelCollider m_WheelCollider;
        private Transform m_TyreTransform;
        private bool m_IsRight;
        private bool m_UpdateTyre;

        public float Diameter { get { return rimSize + tyreHeight; } }

        public void SetTyreTexture(Texture2D texture)
        {
            tyreTexture = texture;
        }

        public void AssignRimColor(Color color)
        {
            rimColor = color;
        }

        // With updateTyre set, every size change bakes right away; otherwise BakeWheel does it.
        public void AttahWheel(WheelCollider wheelCollider, bool isRight, bool updateTyre)
        {
            m_WheelCollider = wheelCollider;
            m_IsRight = isRight;
            m_UpdateTyre = updateTyre;
            BakeWheel();
        }

        public void AttachTyreTransform(Transform tyreTransform)
        {
            m_TyreTransform = tyreTransform;
        }

        public void SetTireAxel(string mesh)
        {
            axelMesh = mesh;
        }

        public void SetWidth(float value)
        {
            width = value;
            if (m_UpdateTyre) BakeWheel();
        }

        public void SetProfile(float value)
        {
            tyreHeight = value;
            if (m_UpdateTyre) BakeWheel();
        }

        public void SetRimSize(float value)
        {
            rimSize = value;
            if (m_UpdateTyre) BakeWheel();
        }

        public void BakeWheel()
        {
            transform.localScale = new Vector3(width, Diameter, Diameter);
            transform.localEulerAngles = m_IsRight ? new Vector3(0, 180, 0) : Vector3.zero;
        }

        // Bakes, then tells the receiver the new radius as "FR,<radius>" (or "RR,...").
        public void BakeWheel(GameObject receiver)
        {
            BakeWheel();
            receiver.SendMessage("SetTireRadius", axelMesh + "," + Diameter / 2f);
        }

        public void GetRimDiameter(GameObject receiver)
        {
            receiver.SendMessage("OnGetRimDiameter", axelMesh + "," + rimSize);
        }
    }
}
