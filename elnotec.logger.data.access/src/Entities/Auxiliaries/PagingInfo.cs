/*
 * Carries paging numbers for a result list: total items, page size and current page. The page
 * count is derived from the first two.
 */
using System;

namespace elnotec.logger.data.access.Entities.Auxiliaries
{
    public class PagingInfo
    {
        public PagingInfo()
        {
            this.PaginaAtual = 0;
            this.ItensPorPagina = 0;
        }

        public int TotalItens { get; set; }
        public int ItensPorPagina { get; set; }
        public int PaginaAtual { get; set; }
        public int TotalDePaginas
        {
            get
            {
                if (this.ItensPorPagina == 0)
                {
                    return 0;
                }
                else
                {
                    // Casting to decimal keeps the fraction before rounding up. For example, 25
                    // items at 10 per page gives 2.5, which becomes 3 pages; a page size of 0
                    // returns 0 instead of dividing.
                    return (int)Math.Ceiling((decimal)this.TotalItens / this.ItensPorPagina);
                }
            }
        }
    }
}
