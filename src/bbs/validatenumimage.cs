namespace bbs
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Web.UI;

	/// <summary>
	/// 验证码：随机数字及其 GIF 图片
	/// </summary>
	public class validatenumimage
	{
		/// <summary>
		/// One Random shared by all instances; Random is not thread-safe, so every use locks it.
		/// </summary>
		private static Random ran=new Random();
		private string validatenum="";

		public validatenumimage(int length)
		{
			lock(ran)
			{
				// Length 0 gives an empty code.
				for(int i=0;i<length;i++)
					validatenum+=ran.Next(10).ToString();
			}
		}

		public string ValidateNum
		{
			get { return validatenum; }
		}

		//把验证码画成图片写给浏览器
		public void validatecode(string num,Page page)
		{
			// 12 pixels per digit plus 10 of margin, e.g. 4 digits give 58×22.
			Bitmap image=new Bitmap(num.Length*12+10,22);
			Graphics g=Graphics.FromImage(image);
			g.Clear(Color.White);
			lock(ran)
			{
				for(int i=0;i<10;i++)
					g.DrawLine(Pens.Silver,ran.Next(image.Width),ran.Next(image.Height),ran.Next(image.Width),ran.Next(image.Height));
			}
			Font font=new Font("Arial",12,FontStyle.Bold);
			g.DrawString(num,font,Brushes.Blue,3,2);
			MemoryStream ms=new MemoryStream();
			image.Save(ms,ImageFormat.Gif);
			font.Dispose();
			g.Dispose();
			image.Dispose();
			page.Response.ClearContent();
			page.Response.ContentType="image/gif";
			page.Response.BinaryWrite(ms.ToArray());
			ms.Close();
		}
	}
}
