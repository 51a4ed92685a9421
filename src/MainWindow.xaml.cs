/*
 * Main window of the statistics tool. Window_Loaded creates the DBWrap and LoadOperators that all
 * handlers share and fills the user and project check lists, so the other handlers need it to have
 * run. generate_Click turns the checked boxes and dates into a user set, a project list and a
 * range. Calculate hands these to a BackgroundWorker whose DoWork runs LoadOperators.Calc, and the
 * completion handler binds the four result grids. Project grid edits are marked changed on commit,
 * saved by addProject_Click or removed by delProject_Click, and both reload projects from the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Collections;
using System.Text.RegularExpressions;

using FirebirdSql.Data.FirebirdClient;
using MySql.Data.MySqlClient;

namespace InfinityStat
{
    public partial class MainWindow : Window
    {
        
        /// <summary>
        /// One worker serves every run; generate stays disabled while it is busy, since
        /// RunWorkerAsync throws on a busy worker.
        /// </summary>
        BackgroundWorker backgroundWorker = new BackgroundWorker();
        DBWrap db;
        ProjectList projectList;

        Storyboard periodShow;
        Storyboard periodHide;
        Storyboard projectsShow;
        Storyboard projectsHide;

        LoadOperators lp;

        public MainWindow()
        {
            InitializeComponent();
            periodShow = (Storyboard)this.FindResource("periodShow");
            periodHide = (Storyboard)this.FindResource("periodHide");
            projectsShow = (Storyboard)this.FindResource("projectsShow");
            projectsHide = (Storyboard)this.FindResource("projectsHide");

            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            db = new DBWrap();
            lp = new LoadOperators(db);
            List<CheckBox> cb = new List<CheckBox>();
            cb.AddRange(db.GetGroups());
            cb.AddRange(db.GetUsers());
            // 'Все' goes first and has no Tag; generate_Click recognises it by its Content.
            CheckBox chkAll = new CheckBox();
            chkAll.Content = "Все";
            users.Items.Add(chkAll);
            foreach (CheckBox chk in cb) users.Items.Add(chk);

            projectList = db.GetProjects();
            projectsGrid.ItemsSource = projectList.list;

            RefreshProjects();
        }
        private void periodBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Tag holds '1' while the period panel is hidden and '2' while it is shown; any other
            // value counts as shown, so a click hides it.
            string state = (string)periodBorder.Tag;
            if (state == "1")
            {
                periodShow.Begin();
                periodBorder.Tag = "2";
            }
            else
            {
                periodHide.Begin();
                periodBorder.Tag = "1";
            }
        }
        private void projectsBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The same Tag toggle as the period panel, here for the projects panel.
            string state = (string)projectsBorder.Tag;
            if (state == "1")
            {
                projectsShow.Begin();
                projectsBorder.Tag = "2";
            }
            else
            {
                projectsHide.Begin();
                projectsBorder.Tag = "1";
            }
        }

        private void generate_Click(object sender, RoutedEventArgs e)
        {
            HashSet<Users> worksUsers = new HashSet<Users>();
            ProjectList worksProject = new ProjectList();

            foreach (CheckBox chk in users.Items)
            {
                // IsChecked is a nullable bool, so an indeterminate box counts as unchecked.
                if (chk.IsChecked==true)
                {
                    // Content is an object, so == compares references; it matches because the same
                    // string literal, which the runtime interns, was assigned when the box was
                    // made.
                    if (chk.Content == "Все")
                    {
                        // добавляем всех операторов
                        foreach (CheckBox ch in users.Items)
                        {
                            // Every user box is taken, checked or not; the break below then ends
                            // the scan, and since 'Все' is the first item nothing else is read.
                            if (ch.Tag is Users)
                            {
                                Users uu = ch.Tag as Users;
                                worksUsers.Add(uu);
                            }
                        }
                        break;
                    }
                    if (chk.Tag is Users)
                    {
                        Users uu = chk.Tag as Users;
                        worksUsers.Add(uu);
                    }
                    // A group is expanded through the database; the set keeps a user reached both
                    // directly and through a group only once when the instances compare equal.
                    if (chk.Tag is Group)
                    {
                        Group g = chk.Tag as Group;
                        IEnumerable<Users> g_users = db.GetUsersInGroup(g);
                        foreach (Users s in g_users) worksUsers.Add(s);
                    }
                }
            }

            foreach (CheckBox chk in projects.Items)
            {
                if (chk.IsChecked == true)
                {
                    if (chk.Content == "Все")
                    {
                        // null marks the 'Все' choice and differs from the empty list left when no
                        // project box is checked.
                        worksProject = null;
                        break;
                    }
                    if (chk.Tag is Project)
                    {
                        Project proj = chk.Tag as Project;
                        worksProject.list.Add(proj);
                    }
                    if (chk.Tag is ProjectGroup)
                    {
                        ProjectGroup pgg = chk.Tag as ProjectGroup;
                        worksProject.list.AddRange(pgg.list.list);
                    }
                }
            }

            DateTime? begin = dateBegin.SelectedDate;
            DateTime? end = dateEnd.SelectedDate;
            if (!begin.HasValue || !end.HasValue)
            {
                MessageBox.Show("Вы не выбрали период", "Уведомление", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (end.Value < begin.Value)
            {
                MessageBox.Show("Некорректный период", "Уведомление", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Moving the end a day on includes the chosen last day: the 1st to the 3rd becomes the
            // 1st to the 4th, which is three days in LoadOperators.
            end = end.Value.AddDays(1);
            // The period panel is closed and its Tag set to match, keeping the toggle in step.
            periodHide.Begin();
            periodBorder.Tag = "1";

            // The four flags only choose which result tables are shown; every statistic is
            // computed either way.
            Calculate(begin.Value, end.Value, worksUsers, worksProject, chkInPlace.IsChecked.Value, chkAway.IsChecked.Value, chkSpeak.IsChecked.Value, chkLoad.IsChecked.Value);
        }

        /// <summary>
        /// Tables left unchecked get a height of 0, and checked ones get their automatic height
        /// back.
        /// </summary>
        public void Calculate(DateTime begin, DateTime end, HashSet<Users> u, ProjectList pl, bool inPlace, bool away, bool speak, bool load)
        {
            BackGroundWorkerArgument bkwa = new BackGroundWorkerArgument();
            bkwa.begin = begin;
            bkwa.end = end;
            bkwa.u = u;
            bkwa.pl = pl;
            backgroundWorker.RunWorkerAsync(bkwa);
            box1.Height = inPlace ? double.NaN : 0;
            box2.Height = away ? double.NaN : 0;
            box3.Height = speak ? double.NaN : 0;
            box4.Height = load ? double.NaN : 0;
            
            loadingMessage.Visibility = System.Windows.Visibility.Visible;
            // Re-enabled in the completion handler whether or not the run failed.
            generate.IsEnabled = false;
        }

        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackGroundWorkerArgument bwa = e.Argument as BackGroundWorkerArgument;
            // Runs off the UI thread; an exception from Calc reaches the completion handler as
            // e.Error.
            lp.Calc(bwa.begin, bwa.end, bwa.u, bwa.pl);
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so the controls can be
        /// touched directly. The grids are rebound to the lists created by this run, unless it
        /// failed: then the error is shown and the grids keep the last finished run.
        /// </summary>
        public void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null) MessageBox.Show(e.Error.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            else
            {
                grid1.ItemsSource = lp.InPlaceResult;
                grid2.ItemsSource = lp.AwayResult;
                grid3.ItemsSource = lp.SpeakResult;
                grid4.ItemsSource = lp.LoadResult;
            }
            loadingMessage.Visibility = System.Windows.Visibility.Hidden;
            generate.IsEnabled = true;
        }

        /// <summary>
        /// Buckets projects by Id_group into one ProjectGroup per id and makes a checkbox for each,
        /// labelled 'Группа ' plus the id and tagged with the group, so generate_Click can add all
        /// of the group's projects.
        /// </summary>
        private List<CheckBox> GetProjectGroups()
        {
            List<CheckBox> chks = new List<CheckBox>();
            Dictionary<int, ProjectGroup> pd = new Dictionary<int, ProjectGroup>();
            foreach (Project p in this.projectList.list)
            {
                ProjectGroup pg;
                if (pd.ContainsKey(p.Id_group)) pg = pd[p.Id_group];
                else
                {
                    pg = new ProjectGroup();
                    pg.id = p.Id_group;
                    pd.Add(p.Id_group, pg);
                }
                pg.list.list.Add(p);
            }
            List<ProjectGroup> lpg = pd.Values.ToList();
            foreach (ProjectGroup pg in lpg)
            {
                CheckBox chk = new CheckBox();
                chk.Content = "Группа " + pg.id;
                chk.Tag = pg;
                chks.Add(chk);
            }
            return chks;
        }

        /// <summary>
        /// Reloads the projects and rebuilds the project check list in the order 'Все', groups,
        /// then single projects; earlier check marks are lost.
        /// </summary>
        private void RefreshProjects()
        {
            projectList = db.GetProjects();
            projectsGrid.ItemsSource = projectList.list;

            projects.Items.Clear();
            CheckBox chkAll = new CheckBox();
            chkAll.Content = "Все";
            projects.Items.Add(chkAll);
            List<CheckBox> pg = GetProjectGroups();
            foreach (CheckBox chk in pg) projects.Items.Add(chk);
            List<CheckBox> p = projectList.GetProjects();
            foreach (CheckBox chk in p) projects.Items.Add(chk);
        }
        private void delProject_Click(object sender, RoutedEventArgs e)
        {
            int index=projectsGrid.SelectedIndex;
            // SelectedIndex is -1 when no row is selected.
            if(index<0 || index>projectsGrid.Items.Count) return;
            Project pr=projectsGrid.Items[index] as Project;
            if(pr==null) return;
            if (MessageBox.Show("Удалить проект " + pr.Name + "?","Подтверждение удаления",MessageBoxButton.YesNo,MessageBoxImage.Question)==MessageBoxResult.Yes)
            {
                db.Delete(pr);
                // Reloads after the delete so the grid and the check list drop the project.
                this.RefreshProjects();
            }
        }
        private void addProject_Click(object sender, RoutedEventArgs e)
        {
            // An id of 0 marks a row added in the grid and not yet stored; other rows are written
            // only if an edit was committed, and their flag is then cleared.
            foreach (Project p in projectList.list)
            {
                if (p.id == 0) db.Insert(p);
                else if (p.changed) { db.Update(p); p.changed=false; }
            }
            // Reloads so the grid and check lists show what the database now holds.
            this.RefreshProjects();
        }
        private void projectsGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == System.Windows.Controls.DataGridEditAction.Commit)
            {
                Project pr = e.Row.Item as Project;
                // Only committed edits set the flag; a cancelled edit leaves it unchanged.
                pr.changed = true;
            }
        }

        private void projectsGrid_CurrentCellChanged(object sender, EventArgs e)
        {
        }
        private void grid4_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
        }
        /// <summary>
        /// Selecting a row in the load grid selects the same index in the other three; they line up
        /// because LoadOperators adds each user's row to all four lists together and the total row
        /// last.
        /// </summary>
        private void grid4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = grid4.SelectedIndex;
            grid1.SelectedIndex = index;
            grid2.SelectedIndex = index;
            grid3.SelectedIndex = index;
        }
    }
    /// <summary>
    /// Bundles the run inputs because RunWorkerAsync passes a single argument object to DoWork.
    /// </summary>
    class BackGroundWorkerArgument
    {
        public DateTime begin;
        public DateTime end;
        public HashSet<Users> u;
        public ProjectList pl;
    }
}
