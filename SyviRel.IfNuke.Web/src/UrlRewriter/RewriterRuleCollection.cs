/*
 * Models the URL rewrite rules: each RewriterRule pairs a LookFor path pattern with the SendTo
 * target it is sent to, and RewriterRuleCollection keeps the rules in the order they were added,
 * behind a typed Add and indexer.
 */
using System;
using System.Collections;

namespace SyviRel.IfNuke.Web.UrlRewriter
{
    /// <summary>
    /// A rule: a request path that matches LookFor is sent to SendTo.
    /// </summary>
    [Serializable()]
    public class RewriterRule
    {
        private string lookFor;
        private string sendTo;

        public string LookFor
        {
            get { return lookFor; }
            set { lookFor = value; }
        }

        public string SendTo
        {
            get { return sendTo; }
            set { sendTo = value; }
        }
    }

    [Serializable()]
    public class RewriterRuleCollection : CollectionBase
    {
        public virtual void Add(RewriterRule r)
        {
            InnerList.Add(r);
        }

        public RewriterRule this[int index]
        {
            // An index outside 0 to Count minus one throws from the underlying list.
            get { return (RewriterRule)InnerList[index]; }
            set { InnerList[index] = value; }
        }
    }
}
