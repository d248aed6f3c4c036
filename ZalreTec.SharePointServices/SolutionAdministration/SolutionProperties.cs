/*
 * Holds a snapshot of a solution's id, deployed flag, web application flag and deployed web
 * application names. It is created only inside the assembly, through the internal constructor, as
 * SolutionManager.GetSolution does.
 */
using System; 
using System.Collections.ObjectModel; 

namespace ZalreTec.SharePointServices.SolutionAdministration
{
    public class SolutionProperties
    {
        Guid m_id;
        bool m_deployed;
        bool m_containsWebApplicationResource;
        Collection<string> m_deployedWebApplications;
        

        internal SolutionProperties(Guid id, bool deployed, bool containsWebApplicationResource,Collection<string> deployedWebApplications)
        {
            m_id = id; 
            m_deployed = deployed; 
            m_containsWebApplicationResource = containsWebApplicationResource; 
            // The collection is stored by reference, not copied.
            m_deployedWebApplications = deployedWebApplications; 
        } 

        public bool Deployed
        {
            get { return m_deployed; }
        }

        public bool ContainsWebApplicationResource
        {
            get { return m_containsWebApplicationResource; }
        } 

        public Guid Id
        {
            get { return m_id; }
        }

        public Collection<string> DeployedWebApplications
        {
            
            // Returns the stored collection itself, so a caller that adds or removes names changes
            // what every later read of this property returns.
            get { return m_deployedWebApplications; }
        }

    }
}
