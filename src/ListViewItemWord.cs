/*
 * One search result row: a generated domain name and whether its lookup reported it unregistered.
 */
using System;

namespace DomainNameGenerator
{
    public class ListViewItemWord
    {
        public String Address { get; set; }
        /// <summary>
        /// A failed lookup leaves this false.
        /// </summary>
        public Boolean Available { get; set; }

        public ListViewItemWord(string address, bool available)
        {
            Address = address;
            Available = available;
        }
    }
}
