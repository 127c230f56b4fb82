/*
 * Fills a finance page's Text fields, assigned in the editor, from a Finance object. Each category
 * is an int array: index 0 feeds the Today text and index 1 the Season text. updatePage writes the
 * eight categories, then sums four income and four expense categories per column and shows income
 * minus expenses as the balance. Every number is converted to a string and passed through
 * ToFormatedDigit before display. init and OnDestroy do nothing, so updatePage needs no earlier
 * call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;

using model.data.finance;

namespace view.financescreen
{
    public class FinanceOverviewPageVP : MonoBehaviour
    {

        /// <summary>
        /// Per-category fields come in Today/Season pairs, and all must be assigned in the editor
        /// because updatePage writes each one without a null check.
        /// </summary>
        public Text invesmentTodayTxt;
        public Text invesmentSeasonTxt;
        public Text ticketSalesTodayTxt;
        public Text ticketSalesSeasonTxt;
        public Text sponsorshipsTodayTxt;
        public Text sponsorshipsSeasonTxt;
        public Text transfersOutTodayTxt;
        public Text transfersOutSeasonTxt;
        public Text playerWagesTodayTxt;
        public Text playerWagesSeasonTxt;
        public Text transfersInTodayTxt;
        public Text transfersInSeasonTxt;
        public Text winBonussesTodayTxt;
        public Text winBonussesSeasonTxt;
        public Text constructionTodayTxt;
        public Text constructionSeasonTxt;

        /// <summary>
        /// These six show values computed in updatePage rather than read directly from Finance.
        /// </summary>
        public Text balanceTodayTxt;
        public Text balanceSeasonTxt;
        public Text totalIncomeTodayTxt;
        public Text totalIncomeSeasonTxt;
        public Text totalExpenseTodayTxt;
        public Text totalExpenseSeasonTxt;

        public FinanceOverviewPageVP()
        {

        }

        public void init()
        {

        }

        private void OnDestroy()
        {

        }

        /// <summary>
        /// Each category array must hold at least two elements. Otherwise indexing [1] throws
        /// partway through, and the texts already written stay updated.
        /// </summary>
        public void updatePage(Finance finance)
        {
            invesmentTodayTxt.text = finance.investment[0].ToString().ToFormatedDigit();
            invesmentSeasonTxt.text = finance.investment[1].ToString().ToFormatedDigit();

            ticketSalesTodayTxt.text = finance.ticket_sales[0].ToString().ToFormatedDigit();
            ticketSalesSeasonTxt.text = finance.ticket_sales[1].ToString().ToFormatedDigit();

            sponsorshipsTodayTxt.text = finance.sponsorship[0].ToString().ToFormatedDigit();
            sponsorshipsSeasonTxt.text = finance.sponsorship[1].ToString().ToFormatedDigit();

            transfersOutTodayTxt.text = finance.transfers_out[0].ToString().ToFormatedDigit();
            transfersOutSeasonTxt.text = finance.transfers_out[1].ToString().ToFormatedDigit();

            playerWagesTodayTxt.text = finance.player_wages[0].ToString().ToFormatedDigit();
            playerWagesSeasonTxt.text = finance.player_wages[1].ToString().ToFormatedDigit();

            transfersInTodayTxt.text = finance.transfers_in[0].ToString().ToFormatedDigit();
            transfersInSeasonTxt.text = finance.transfers_in[1].ToString().ToFormatedDigit();

            winBonussesTodayTxt.text = finance.win_bonusses[0].ToString().ToFormatedDigit();
            winBonussesSeasonTxt.text = finance.win_bonusses[1].ToString().ToFormatedDigit();

            constructionTodayTxt.text = finance.construction[0].ToString().ToFormatedDigit();
            constructionSeasonTxt.text = finance.construction[1].ToString().ToFormatedDigit();

            // Example: investment 100, ticket sales 50, sponsorship 30 and transfers out 20 give a
            // Today income of 200. Transfers out count as income and transfers in as an expense.
            int totalIncomeToday = finance.investment[0] + finance.ticket_sales[0] + finance.sponsorship[0] + finance.transfers_out[0];
            int totalIncomeSeason = finance.investment[1] + finance.ticket_sales[1] + finance.sponsorship[1] + finance.transfers_out[1];
            int totalExpensesToday = finance.player_wages[0] + finance.transfers_in[0] + finance.win_bonusses[0] + finance.construction[0];
            int totalExpensesSeason = finance.player_wages[1] + finance.transfers_in[1] + finance.win_bonusses[1] + finance.construction[1];

            totalIncomeTodayTxt.text = totalIncomeToday.ToString().ToFormatedDigit();
            totalIncomeSeasonTxt.text = totalIncomeSeason.ToString().ToFormatedDigit();

			totalExpenseTodayTxt.text = totalExpensesToday.ToString().ToFormatedDigit();
			totalExpenseSeasonTxt.text = totalExpensesSeason.ToString().ToFormatedDigit();

            // The balance can be negative: income 200 and expenses 250 give -50, and
            // ToFormatedDigit receives the string "-50".
            balanceTodayTxt.text = (totalIncomeToday - totalExpensesToday).ToString().ToFormatedDigit();
            balanceSeasonTxt.text = (totalIncomeSeason - totalExpensesSeason).ToString().ToFormatedDigit();
        }
    }
}
