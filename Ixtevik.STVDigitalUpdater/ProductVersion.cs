/*
 * Renders a four-part version number as dotted text, shaped by a pattern string. VersionFormat
 * splits the pattern on '-' into one format entry per part, and ProductVersion.ToString applies
 * those entries in order to major, minor, build and private, joining the results with dots.
 */
using System;
using System.Collections.Generic;

namespace Ixtevik.STVDigitalUpdater
{
    class ProductVersion
    {
        private uint major;
        private uint minor;
        private uint build;
        private uint private_;
        /// <summary>
        /// Pattern that ToString reads to decide how many parts to print and how to format each.
        /// </summary>
        private VersionFormat fmt;

        public uint Major { get { return major; } }
        public uint Minor { get { return minor; } }
        public uint Build { get { return build; } }
        public uint Private { get { return private_; } }

        public ProductVersion(uint major,uint minor,uint build,uint private_,VersionFormat fmt)
        {
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.private_ = private_;
            this.fmt = fmt;
        }

        public ProductVersion(uint major, uint minor, uint build, uint private_)
        {
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.private_ = private_;
        }

        public override string ToString()
        {
            string tmp="";
            // Format entries map by position to these four parts; entries after the fourth are
            // skipped by the length check below.
            uint[] nums={major,minor,build,private_};

            for(int i=0;i<fmt.EachFmt.Length;i++)
            {
                if(nums.Length>i)
                {
                    // "*" prints the plain decimal value; any other entry is a numeric format
                    // string, so pattern "*-00" on version 1.5 gives "1" then "05", which ToString
                    // returns as "1.05".
                    if(fmt.EachFmt[i]=="*")
                        tmp+=nums[i].ToString()+".";
                    else
                        tmp+=nums[i].ToString(fmt.EachFmt[i])+".";
                }
            }

            // The trailing dot is removed; a VersionFormat has at least two entries, so tmp is
            // never empty here.
            return tmp.Remove(tmp.Length-1,1);
        }

    }

    class VersionFormat
    {

        private string[] nums=null;
        public VersionFormat(string fmt)
        {
            if (fmt == null)
                throw new ArgumentNullException("fmt");

            // "*-00" splits into {"*","00"}, one entry per printed part.
            string[] nums=fmt.Split('-');

            // A pattern without any '-' is rejected.
            if ( nums.Length < 2 )
                throw new ArgumentException("not found separators");

            this.nums = nums;
        }
        public string[] EachFmt { get { return nums; } }
    }

}
