// Stand-in for Unity's UNet NetworkAnimator (UnityEngine.Networking): passes triggers to the local Animator; nothing is sent. Not Unity.
namespace UnityEngine.Networking
{
    public class NetworkAnimator : NetworkBehaviour
    {
        Animator m_Animator;

        public Animator animator
        {
            get
            {
                if (m_Animator == null) m_Animator = GetComponent<Animator>();
                return m_Animator;
            }
            set { m_Animator = value; }
        }

        public void SetTrigger(string triggerName)
        {
            if (animator != null) animator.SetTrigger(triggerName);
        }

        public void ResetTrigger(string triggerName)
        {
            if (animator != null) animator.ResetTrigger(triggerName);
        }
    }
}
