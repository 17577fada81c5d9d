/*
 * Profile of the admin writer: fixed localized name and image, setters throw, and Accept
 * dispatches it to a profile view.
 */
using System;

namespace drataVio.models.profiles
{
	public class AdminProfile : IAdminProfile
	{
		public void Accept(IProfileView view)
		{
			view.Visit(this);
		}

		// meta
		public string name
		{
			get { return Models.i18n.Get("admin"); }
			set { throw new NotImplementedException(); }
		}
		public string image
		{
			get { return "1.1.1"; }
			set { throw new NotImplementedException(); }
		}

		public override string ToString()
		{
			return "admin()";
		}
	}
}
