using System;
using System.Data;

namespace bbs.Manage
{
    /// <summary>
    /// 编辑进级设置.
    /// </summary>
    public class UserLevel : System.Web.UI.Page
    {
        #region 控件声明
        protected System.Web.UI.WebControls.TextBox n0;
        protected System.Web.UI.WebControls.TextBox t1;
        protected System.Web.UI.WebControls.TextBox n1;
        protected System.Web.UI.WebControls.TextBox t2;
        protected System.Web.UI.WebControls.TextBox n2;
        protected System.Web.UI.WebControls.TextBox t3;
        protected System.Web.UI.WebControls.TextBox n3;
        protected System.Web.UI.WebControls.TextBox t4;
        protected System.Web.UI.WebControls.TextBox n4;
        protected System.Web.UI.WebControls.TextBox t5;
        protected System.Web.UI.WebControls.TextBox n5;
        protected System.Web.UI.WebControls.TextBox t6;
        protected System.Web.UI.WebControls.TextBox n6;
        protected System.Web.UI.WebControls.TextBox t7;
        protected System.Web.UI.WebControls.TextBox n7;
        protected System.Web.UI.WebControls.TextBox t8;
        protected System.Web.UI.WebControls.TextBox n8;
        protected System.Web.UI.WebControls.TextBox t9;
        protected System.Web.UI.WebControls.TextBox n9;
        protected System.Web.UI.WebControls.TextBox t10;
        protected System.Web.UI.WebControls.TextBox n10;
        protected System.Web.UI.WebControls.TextBox t11;
        protected System.Web.UI.WebControls.TextBox n11;
        protected System.Web.UI.WebControls.TextBox t12;
        protected System.Web.UI.WebControls.TextBox n12;
        protected System.Web.UI.WebControls.TextBox t13;
        protected System.Web.UI.WebControls.TextBox n13;
        protected System.Web.UI.WebControls.TextBox t14;
        protected System.Web.UI.WebControls.TextBox n14;
        protected System.Web.UI.WebControls.TextBox t15;
        protected System.Web.UI.WebControls.TextBox n15;
        protected System.Web.UI.WebControls.TextBox t16;
        protected System.Web.UI.WebControls.TextBox n16;
        protected System.Web.UI.WebControls.TextBox t17;
        protected System.Web.UI.WebControls.TextBox n17;
        protected System.Web.UI.WebControls.TextBox t18;
        protected System.Web.UI.WebControls.TextBox n18;
        protected System.Web.UI.WebControls.TextBox t19;
        protected System.Web.UI.WebControls.TextBox n19;
        protected System.Web.UI.WebControls.TextBox t20;
        protected System.Web.UI.WebControls.TextBox n20;
        protected System.Web.UI.WebControls.TextBox nzbz;
        protected System.Web.UI.WebControls.TextBox ntz;
        protected System.Web.UI.WebControls.Button editnow;
        #endregion

        manageinc bmm = new manageinc();

        #region 页面加载


        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, and Load fires before the Click handler,
            // so this check also covers the save in editng_Click.
            bmm.CheckUser(false);
            // Fill the boxes only on first view. TextBox values are posted back before Page_Load,
            // so refilling here would overwrite the admin's edits before editng_Click reads them.
            if( !Page.IsPostBack )
            {
                // Both arrays must have at least 21 entries, since indexes 0 to 20 are read below.
                int[] e_gradetopic = @var.ng_gradetopic;
                string[] e_gradename=@var.ng_gradename;

                // Level 0 has a name but no post-count box; editng_Click always stores 0 posts for
                // it.
                n0.Text=e_gradename[0];

                t1.Text=e_gradetopic[1].ToString();
                n1.Text=e_gradename[1];

                t2.Text=e_gradetopic[2].ToString();
                n2.Text=e_gradename[2];

                t3.Text=e_gradetopic[3].ToString();
                n3.Text=e_gradename[3];

                t4.Text=e_gradetopic[4].ToString();
                n4.Text=e_gradename[4];

                t5.Text=e_gradetopic[5].ToString();
                n5.Text=e_gradename[5];

                t6.Text=e_gradetopic[6].ToString();
                n6.Text=e_gradename[6];

                t7.Text=e_gradetopic[7].ToString();
                n7.Text=e_gradename[7];

                t8.Text=e_gradetopic[8].ToString();
                n8.Text=e_gradename[8];

                t9.Text=e_gradetopic[9].ToString();
                n9.Text=e_gradename[9];

                t10.Text=e_gradetopic[10].ToString();
                n10.Text=e_gradename[10];

                t11.Text=e_gradetopic[11].ToString();
                n11.Text=e_gradename[11];

                t12.Text=e_gradetopic[12].ToString();
                n12.Text=e_gradename[12];

                t13.Text=e_gradetopic[13].ToString();
                n13.Text=e_gradename[13];

                t14.Text=e_gradetopic[14].ToString();
                n14.Text=e_gradename[14];

                t15.Text=e_gradetopic[15].ToString();
                n15.Text=e_gradename[15];

                t16.Text=e_gradetopic[16].ToString();
                n16.Text=e_gradename[16];

                t17.Text=e_gradetopic[17].ToString();
                n17.Text=e_gradename[17];

                t18.Text=e_gradetopic[18].ToString();
                n18.Text=e_gradename[18];

                t19.Text=e_gradetopic[19].ToString();
                n19.Text=e_gradename[19];

                t20.Text=e_gradetopic[20].ToString();
                n20.Text=e_gradename[20];

                // The two extra names belong to the rows with id -1 (nzbz) and id -2 (ntz) in
                // grade.config.
                nzbz.Text=@var.ng_gradename_zbz;
                ntz.Text=@var.ng_gradename_tz;

            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        protected override void OnInit( EventArgs e )
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit( e );
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.editnow.Click += new System.EventHandler(this.editng_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Validates all 20 post counts, rewrites grade.config, calls GetGradeInfo, logs the change
        /// and moves to the result page.
        /// </summary>
        private void editng_Click(object sender, System.EventArgs e)
        {
            // An array index equals the row id in grade.config for ids 0 to 20.
            int[] gradetopic=new int[21];
            gradetopic[0]=0;
            // CheckT calls Server.Transfer on bad input, which ends the request. Because every
            // count is checked before the file is read, grade.config is left unchanged if any box
            // is invalid.
            gradetopic[1]=CheckT(t1.Text);
            gradetopic[2]=CheckT(t2.Text);
            gradetopic[3]=CheckT(t3.Text);
            gradetopic[4]=CheckT(t4.Text);
            gradetopic[5]=CheckT(t5.Text);
            gradetopic[6]=CheckT(t6.Text);
            gradetopic[7]=CheckT(t7.Text);
            gradetopic[8]=CheckT(t8.Text);
            gradetopic[9]=CheckT(t9.Text);
            gradetopic[10]=CheckT(t10.Text);
            gradetopic[11]=CheckT(t11.Text);
            gradetopic[12]=CheckT(t12.Text);
            gradetopic[13]=CheckT(t13.Text);
            gradetopic[14]=CheckT(t14.Text);
            gradetopic[15]=CheckT(t15.Text);
            gradetopic[16]=CheckT(t16.Text);
            gradetopic[17]=CheckT(t17.Text);
            gradetopic[18]=CheckT(t18.Text);
            gradetopic[19]=CheckT(t19.Text);
            gradetopic[20]=CheckT(t20.Text);

            // Names are only trimmed. An empty name is stored as it is.
            string[] gradename=new string[21];
            gradename[0]=n0.Text.Trim();
            gradename[1]=n1.Text.Trim();
            gradename[2]=n2.Text.Trim();
            gradename[3]=n3.Text.Trim();
            gradename[4]=n4.Text.Trim();
            gradename[5]=n5.Text.Trim();
            gradename[6]=n6.Text.Trim();
            gradename[7]=n7.Text.Trim();
            gradename[8]=n8.Text.Trim();
            gradename[9]=n9.Text.Trim();
            gradename[10]=n10.Text.Trim();
            gradename[11]=n11.Text.Trim();
            gradename[12]=n12.Text.Trim();
            gradename[13]=n13.Text.Trim();
            gradename[14]=n14.Text.Trim();
            gradename[15]=n15.Text.Trim();
            gradename[16]=n16.Text.Trim();
            gradename[17]=n17.Text.Trim();
            gradename[18]=n18.Text.Trim();
            gradename[19]=n19.Text.Trim();
            gradename[20]=n20.Text.Trim();

            DataSet ds_grade=new DataSet("Board");
            // Load the schema before the data so "id" comes in typed as int. Without it, ReadXml
            // would infer string columns and the (int) cast below would throw.
            ds_grade.ReadXmlSchema(@var.ng_apppath+"images\\xml\\grade.xsd");
            ds_grade.ReadXml(@var.ng_apppath+"images\\xml\\grade.config");

            // Every row id must be -2, -1 or 0 to 20. Any other id falls to the default case and
            // indexes outside the arrays.
            foreach(DataRow row_grade in ds_grade.Tables["grade"].Rows)
            {
                int _id=(int)row_grade["id"];
                switch(_id)
                {
                    // The two special rows store 0 as their post count.
                    case -2:
                        row_grade.BeginEdit();
                        row_grade["t"]=0;
                        row_grade["n"]=ntz.Text.Trim();
                        row_grade.EndEdit();
                        break;
                    case -1:
                        row_grade.BeginEdit();
                        row_grade["t"]=0;
                        row_grade["n"]=nzbz.Text.Trim();
                        row_grade.EndEdit();
                        break;
                    default:
                        row_grade.BeginEdit();
                        row_grade["t"]=gradetopic[_id];
                        row_grade["n"]=gradename[_id];
                        row_grade.EndEdit();
                        break;
                }
            }

            // IgnoreSchema writes only the data. The schema stays in grade.xsd and is read again
            // on the next save.
            ds_grade.WriteXml(@var.ng_apppath+"images\\xml\\grade.config",XmlWriteMode.IgnoreSchema);
            ds_grade.Dispose();

            inc it=new inc();
            // This runs after WriteXml, so anything it reads from grade.config sees the new
            // values.
            it.GetGradeInfo();

            bmm.AddLog_Manage("更改论坛等级设置");
            // Server.Transfer ends the request, so the log entry has to be written first.
            Server.Transfer("Info.aspx?msg=已经成功更改论坛等级设置");
        }

        /// <summary>
        /// Returns the trimmed text as a positive int. For anything else it moves to the error page
        /// and the request ends there.
        /// </summary>
        private int CheckT(string v)
        {
            int vv;
            try
            {
                // A null, empty, non-numeric or out-of-Int32 value throws here and is handled by
                // the catch. A leading sign is accepted, so "+5" gives 5.
                vv=int.Parse(v.Trim());
            }
            catch
            {
                Server.Transfer("Info.aspx?v=err&msg=要求的帖数必须填写数字");
                // Only satisfies the compiler, because Server.Transfer never returns.
                return 0;
            }
            // Zero is rejected too, so levels 1 to 20 need at least 1 post.
            if(vv<=0)
            {
                // There is no return after this; the code relies on Server.Transfer ending the
                // request.
                Server.Transfer("Info.aspx?v=err&msg=要求的帖数必须为正数");
            }
            return vv;
        }
    }

}
