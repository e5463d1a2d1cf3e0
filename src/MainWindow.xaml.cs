using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.ComponentModel;
using System.Windows.Threading;

namespace DomainNameGenerator
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private BackgroundWorker worker = new BackgroundWorker();

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts a background search for the typed word; an empty box only shows a message and
        /// starts nothing.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txbWord.Text))
            {
                if (worker.WorkerSupportsCancellation)
                {
                    worker.CancelAsync();
                }

                // Clearing happens on the UI thread before the worker starts, so the first rows
                // added belong to this search.
                lvWords.Items.Clear();
                this.Cursor = Cursors.Wait;
                btnSearchText.Text = "New Search Domains";
                
                worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                worker.DoWork += worker_DoWork;
                worker.RunWorkerAsync();
            }
            else
            {
                MessageBox.Show("Domain box is empty.");
            }
        }

        /// <summary>
        /// Runs on a worker thread; the button label and cursor can only be set through the
        /// Dispatcher. A cancelled search leaves both to the search that replaced it.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;
            CheckWords(worker);
            btnSearchText.Dispatcher.Invoke(
                DispatcherPriority.Render,
                new Action(() =>
                {
                    if (!worker.CancellationPending)
                    {
                        btnSearchText.Text = "Search Domains";
                        this.Cursor = Cursors.Arrow;
                    }
                }));
        }

        /// <summary>
        /// Checks each list word both after and before the typed word, so every word costs two
        /// lookups and two rows. With "cat" and "Shop": "CatShop.com" then "ShopCat.com".
        /// </summary>
        private void CheckWords(BackgroundWorker worker)
        {
            string customerWord = "";
                    
            // The text box belongs to the UI thread, so its text is read through Invoke, which
            // blocks until the value is copied out.
            txbWord.Dispatcher.Invoke(
                DispatcherPriority.Render,
                new Action(() => customerWord = txbWord.Text));

            // Capitalises the first letter to match the capitalised list words: "cat" becomes
            // "Cat". The click handler only starts work for non-empty text, so index 0 exists
            // unless the box is cleared before this read.
            customerWord = Char.ToUpper(customerWord[0]) + customerWord.Remove(0, 1);

            foreach (var word in AllWords.Words.Distinct())
            {
                if (worker.CancellationPending)
                {
                    return;
                }

                string uriSuffix = customerWord + word + ".com";
                // Available is the inverse of the lookup result: a name is shown as free only when
                // the server reports no match.
                ListViewItemWord listItemSuffix = new ListViewItemWord(uriSuffix, !IsDomainRegistered(uriSuffix));
                System.Action updateUiSuffix = () => { if (!worker.CancellationPending) lvWords.Items.Add(listItemSuffix); };
                // Each row is added through the list's Dispatcher because its Items may only be
                // changed on the UI thread; a row of a cancelled search is dropped there, after
                // the click that cancelled it has cleared the list.
                lvWords.Dispatcher.Invoke(DispatcherPriority.Render, updateUiSuffix);

                string uriPrefix = word + customerWord + ".com";
                ListViewItemWord listItemPrefix = new ListViewItemWord(uriPrefix, !IsDomainRegistered(uriPrefix));
                System.Action updateUiPrefix = () => { if (!worker.CancellationPending) lvWords.Items.Add(listItemPrefix); };
                lvWords.Dispatcher.Invoke(DispatcherPriority.Render, updateUiPrefix);
            }
        }

        /// <summary>
        /// Sends the name to the whois service on TCP port 43 and reads the reply until the server
        /// closes the connection. Returns true when the reply lacks "No match for", so any other
        /// reply text counts as registered.
        /// </summary>
        private Boolean IsDomainRegistered(String uri)
        {
            StringBuilder buff = new StringBuilder();
            // One new connection is opened per name and closed, with its stream, once the reply
            // is read. A refused or broken connection leaves the reply empty, so that name counts
            // as registered and the search goes on with the next one.
            try
            {
                using (TcpClient whois = new TcpClient("whois.crsnic.net", 43))
                {
                    var nws = whois.GetStream();

                    var bs = new BufferedStream(nws);
                    var sw = new StreamWriter(bs);
                    // The whois protocol expects one query line ended by CR LF, which WriteLine
                    // supplies; Flush sends it before reading starts.
                    sw.WriteLine(uri);
                    sw.Flush();

                    var sr = new StreamReader(bs);
                    while (!sr.EndOfStream)
                    {
                        buff.AppendLine(sr.ReadLine());
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is IOException)
            {
            }

            if (!buff.ToString().Contains("No match for"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the link in the default browser; marking it handled stops WPF from trying to
        /// navigate the window itself.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Opens a registrar search for a free name or an ownership lookup for a taken one. Only
        /// the first selected row is used.
        /// </summary>
        private void lvWords_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the list also raises this event with nothing selected, so it must return
            // here before indexing.
            if (lvWords.SelectedItems.Count == 0)
            {
                return;
            }

            String uri;
            Boolean available = ((ListViewItemWord)lvWords.SelectedItems[0]).Available;

            if(available)
            {
                uri = "http://affiliate.godaddy.com/redirect/domainsearch?DomainToCheck=" + ((ListViewItemWord)lvWords.SelectedItems[0]).Address + "&tld=com&Submit&q=AFFILIATE_ID_PLACEHOLDER";
            }
            else
            {
                uri = "http://www.namestall.com/whois/" + ((ListViewItemWord)lvWords.SelectedItems[0]).Address;
            }

            Uri myURI = new Uri(uri);
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(myURI.AbsoluteUri));
        }
    }
}
